namespace RenvoVan.Models.HddSynchronization
{
    /// <summary>
    /// Her kaydın kendi durumunu tutması için kullanılır.
    /// </summary>
    public enum ChangeStatus
    {
        /// <summary>
        /// Kaydın durumu atanmamış.
        /// </summary>
        NotSet,
        /// <summary>
        /// Kayıtta herhangi bir değişiklik yok.
        /// </summary>
        NotChanged,
        /// <summary>
        /// Kaydın içinde değişiklik var.
        /// </summary>
        Changed,
        /// <summary>
        /// Yeni oluşturulmuş kayıt
        /// </summary>
        New,
        /// <summary>
        /// Silinmiş kayıt.
        /// </summary>
        Deleted
    }
}
