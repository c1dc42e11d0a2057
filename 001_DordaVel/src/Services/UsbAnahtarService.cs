/*
 * Polls all drives every two seconds on a thread-pool timer and reports each non-system removable
 * or fixed drive that holds the key file, once per appearance. A drive that is removed and
 * inserted again is reported again. For each new drive the key is read, its volume serial is taken
 * through GetVolumeInformationW, and the result of UsbAnahtarDogrulayici.Dogrula is delivered in
 * AnahtarTakildi. Nothing runs until Baslat is called, and Dispose stops the timer.
 */
using DordaVel.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DordaVel.Services
{
    public sealed class UsbAnahtarSonucu : EventArgs
    {
        public UsbAnahtarSonucu(string kok, UsbAnahtarDosyasi anahtar, string hata)
        {
            Kok = kok; Anahtar = anahtar; Hata = hata;
        }
        public string Kok { get; private set; }
        public UsbAnahtarDosyasi Anahtar { get; private set; }
        /// <summary>Null ise anahtar geçerli</summary>
        public string Hata { get; private set; }
        /// <summary>
        /// A read failure gives an error with a null Anahtar, so both must be checked.
        /// </summary>
        public bool Gecerli { get { return Hata == null && Anahtar != null; } }
    }

    public sealed class UsbAnahtarService : IDisposable
    {
        private const int TaramaAraligiMs = 2000;

        private Timer _zamanlayici;
        /// <summary>
        /// Holds the drive roots that had the key file on the last finished scan; it is replaced
        /// each scan, so removed drives drop out.
        /// </summary>
        private HashSet<string> _oncekiler = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private int _taraniyor; // 0 boş, 1 dolu

        /// <summary>
        /// Anahtar dosyalı bir sürücü takılıyken (ya da zaten takılıyken Baslat sonrası) bir kez bildirilir.
        /// </summary>
        public event EventHandler<UsbAnahtarSonucu> AnahtarTakildi;

        public void Baslat()
        {
            if (_zamanlayici != null) return;
            // İlk tarama hemen: tahta açılırken zaten takılı olan USB'yi de yakalar
            _zamanlayici = new Timer(s => Tara(), null, 0, TaramaAraligiMs);
            TahtaLog.Yaz("USB", "Anahtar taraması başladı");
        }

        public void Dispose()
        {
            if (_zamanlayici != null) { _zamanlayici.Dispose(); _zamanlayici = null; }
        }

        private void Tara()
        {
            // Önceki tarama sürüyorsa bu tur atlanır
            if (Interlocked.Exchange(ref _taraniyor, 1) == 1) return;
            try
            {
                string sistem = Path.GetPathRoot(Environment.SystemDirectory);
                var suanki = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                foreach (var surucu in DriveInfo.GetDrives())
                {
                    try
                    {
                        if (surucu.DriveType != DriveType.Removable && surucu.DriveType != DriveType.Fixed)
                            continue;
                        string kok = surucu.RootDirectory.FullName;
                        // The drive holding the Windows system folder is skipped, as are drives
                        // that are not ready, such as an empty card reader.
                        if (string.Equals(kok, sistem, StringComparison.OrdinalIgnoreCase) || !surucu.IsReady) continue;
                        // Yalnız anahtar dosyalı sürücüler
                        if (File.Exists(Path.Combine(kok, UsbAnahtarDosyasi.DosyaAdi)))
                            suanki.Add(kok);
                    }
                    catch (IOException) { /* sürücü harfi geçici serbest; sonraki turda görünür */ }
                    catch (UnauthorizedAccessException) { }
                }

                foreach (string yeni in suanki)
                {
                    if (!_oncekiler.Contains(yeni))
                        AnahtarTakildi?.Invoke(this, Incele(yeni));
                }
                // If a handler throws, control goes to the catch before this line, so the same
                // drives are reported again on the next scan.
                _oncekiler = suanki;
            }
            catch (Exception ex)
            {
                TahtaLog.Yaz("USB", "Tarama hatası: " + ex.Message);
            }
            finally
            {
                Interlocked.Exchange(ref _taraniyor, 0);
            }
        }

        private static UsbAnahtarSonucu Incele(string kok)
        {
            try
            {
                var anahtar = UsbAnahtarDosyasi.Oku(kok);
                string hata = UsbAnahtarDogrulayici.Dogrula(anahtar, SeriNo(kok), Settings.Default.MebCode, DateTime.Today);
                return new UsbAnahtarSonucu(kok, anahtar, hata);
            }
            catch (Exception ex)
            {
                TahtaLog.Yaz("USB", kok + " okunamadı: " + ex.Message);
                // Any read or parse failure gives the same message; the details go only to the
                // log.
                return new UsbAnahtarSonucu(kok, null, "Anahtar dosyası okunamadı.");
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "GetVolumeInformationW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeInformation(
            string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize,
            out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags,
            StringBuilder fileSystemNameBuffer, int fileSystemNameSize);

        /// <summary>Başarısızlıkta null</summary>
        private static string SeriNo(string kok)
        {
            uint seri, maks, fs;
            if (!GetVolumeInformation(kok, null, 0, out seri, out maks, out fs, null, 0))
                return null;
            // This is upper-case hex padded to eight digits: serial 0x0123ABCD gives '0123ABCD',
            // the same form SeriNoNormallestir produces.
            return seri.ToString("X8");
        }
    }
}
