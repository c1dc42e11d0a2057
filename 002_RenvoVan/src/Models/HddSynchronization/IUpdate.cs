namespace RenvoVan.Models.HddSynchronization
{
    /// <summary>
    /// Hdd den gelen sınıfları tazeliyoruz.
    /// </summary>
    public interface IUpdate<T>
    {
        /// <summary>
        /// Keyfi olarak istenilen sınıfın değişen alanlarını güncelleştirmek için kullanın.
        /// </summary>
        /// <param name="NewObj">Yeni Nesne</param>
        void UpdateFrom(T NewObj);
    }

}
