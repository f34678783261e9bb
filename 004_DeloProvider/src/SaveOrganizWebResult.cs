namespace DeloProvider
{
    /// <summary>
    /// Результат процедуры SaveOrganization
    /// </summary>
    public sealed class SaveOrganizWebResult
    {
        /// <summary>
        /// ISN из дела
        /// </summary>
        public readonly int Isn;

        /// <summary>
        /// № для карточки
        /// </summary>
        public readonly string Due;

        /// <param name="isn">ISN_LCLASSIF</param>
        /// <param name="due">DUE</param>
        internal SaveOrganizWebResult(int isn, string due)
        {
            // Both values come straight from the SaveOrganization results; fields are readonly, so
            // the result cannot change after construction.
            this.Isn = isn;
            this.Due = due;
        }
    }
}
