namespace DeloProvider
{
    /// <summary>
    /// Результат процедуры SaveCitizen
    /// </summary>
    public sealed class SaveCitizenWebResult
    {
        /// <summary>
        /// Операция которая была совершена
        /// </summary>
        public readonly string Opr;

        /// <summary>
        /// идентификатор из дела
        /// </summary>
        public readonly int Isn;

        /// <param name="opr">Операция</param>
        /// <param name="isn">ISN_LCLASSIF</param>
        internal SaveCitizenWebResult(string opr, int isn)
        {
            // Opr and Isn are stored as given from SaveCitizen, with no check, so Opr may be null.
            this.Opr = opr;
            this.Isn = isn;
        }
    }
}
