namespace DeloProvider
{
    /// <summary>
    /// Результат редактирования карточки.
    /// </summary>
    public sealed class EditResponse
    {
        /// <summary>
        /// Редактирование выполнено успешно.
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// Идентификатор клиента.
        /// </summary>
        public string clientMutationId { get; set; }

        /// <summary>
        /// Сообщение об ошибке.
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// Код сообщения.
        /// </summary>
        public string messageCode { get; set; }

        /// <summary>
        /// Данные сообщения.
        /// </summary>
        public string messageData { get; set; }

        /// <summary>
        /// Системное сообщение.
        /// </summary>
        public string systemMessage { get; set; }
    }
}
