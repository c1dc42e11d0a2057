namespace RenvoVan.Models.HddSynchronization
{
    /// <summary>
    /// Api metodlarının dönüş tipini belirten enum
    /// </summary>
    public enum ApiResultType
    {
        /// <summary>
        /// Sonuç tipi atanmamış.
        /// </summary>
        NotSet,
        /// <summary>
        /// Çağrı başarılı
        /// </summary>
        Successful,
        /// <summary>
        /// Çağrı başarılı ancak bazı hatalar var.
        /// </summary>
        CompletedWithErrors,
        /// <summary>
        /// Çağrı başarısız.
        /// </summary>
        Failed,
        /// <summary>
        /// İstek geçerli değil.
        /// </summary>
        RequestIsNotValid
    }

}
