namespace DeloProvider
{
    /// <summary>
    /// Строка USER_CARD_DOCGROUP: разрешена (1) или запрещена (0) группа документов в картотеке.
    /// </summary>
    internal sealed class UserCardDocGroup
    {
        public UserCardDocGroup(string cardDue, string dgDue, int allowed)
        {
            CardDue = cardDue;
            DocGroupDue = dgDue;
            Allowed = allowed;
        }

        /// <summary>DUE картотеки (DUE_CARD).</summary>
        public string CardDue { get; }
        /// <summary>DUE группы документов (DUE).</summary>
        public string DocGroupDue { get; }
        public int Allowed { get; }

        public string DueCard => CardDue;
        public string Due => DocGroupDue;
    }
}
