namespace DeloProvider
{
    /// <summary>
    /// Способ входа в СЭД.
    /// </summary>
    public enum AuthKindEnum
    {
        /// <summary>EApi, логин и пароль.</summary>
        EapiClassic,
        /// <summary>EApi, доменная учётная запись.</summary>
        EapiDomain,
        /// <summary>Веб-API GraphQL.</summary>
        WebGrafQL,
    }
}
