/*
 * Keeps the board's lesson schedule and countdown settings. YenileAsync sends a signed GET to
 * '/api/board-schedule/' plus the board id, keeps the result in memory and writes it as JSON under
 * LocalApplicationData. A missing id or URL, an HTTP error, an unreadable body or an exception
 * makes it fall back to that file. A server time in the response sets a clock offset that Simdi
 * adds to the local clock, and the query methods pass the loaded lessons and Simdi to
 * GeriSayimHesaplayici; before anything is loaded they return null or an empty list.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using DordaVel.Properties;
using DordaVel.Models;

namespace DordaVel.Services
{
    public class DersSaatiService : IDisposable
    {
        private readonly HttpClient _httpClient;
        private readonly string _onbellekYolu;
        private TahtaZamanlama _zamanlama;
        /// <summary>
        /// Server time minus local time at the last fetch; zero when unknown or under 10 seconds.
        /// </summary>
        private TimeSpan _saatFarki = TimeSpan.Zero;

        public DersSaatiService()
        {
            _httpClient = new HttpClient();
            _httpClient.Timeout = TimeSpan.FromSeconds(20);
            _onbellekYolu = OnbellekYoluBelirle();
        }

        /// <summary>Son başarılı yükleme; yoksa null (<see cref="Hazir"/> false)</summary>
        public TahtaZamanlama Zamanlama { get { return _zamanlama; } }

        /// <summary>
        /// En az bir kez geçerli zamanlama elde edildi mi.
        /// </summary>
        public bool Hazir { get { return _zamanlama != null; } }

        public DateTime Simdi
        {
            // Example: a local time of 10:00:00 with a +3 minute offset gives 10:03:00.
            get { return DateTime.Now + _saatFarki; }
        }

        public async Task<bool> YenileAsync()
        {
            string kimlik = Settings.Default.GuidPrivate.ToString();
            string tabanUrl = (Settings.Default.TahtaApiBaseUrl ?? string.Empty).TrimEnd('/');

            // Without an id or base URL no request is made, and only the cache can supply a
            // schedule.
            if (string.IsNullOrWhiteSpace(kimlik) || string.IsNullOrWhiteSpace(tabanUrl))
            {
                Log("Tahta kimliği veya API adresi tanımsız, çizelge alınamıyor");
                return OnbellektenYukle();
            }

            string istekAdresi = tabanUrl + "/api/board-schedule/" + kimlik;

            try
            {
                Log("Çizelge isteniyor: " + istekAdresi);
                using (var istek = new HttpRequestMessage(HttpMethod.Get, istekAdresi))
                {
                    // The request is passed to TahtaImza.Imzala with the board id before
                    // SendAsync, so whatever it adds goes out with the request.
                    TahtaImza.Imzala(istek, kimlik);
                    using (var yanit = await _httpClient.SendAsync(istek))
                    {
                        if (!yanit.IsSuccessStatusCode)
                        {
                            Log("HTTP " + ((int)yanit.StatusCode) + " - önbelleğe düşülüyor");
                            return OnbellektenYukle();
                        }

                        string json = await yanit.Content.ReadAsStringAsync();
                        var paket = JsonConvert.DeserializeObject<TahtaZamanlama>(json);
                        if (paket == null)
                        {
                            Log("Yanıt çözümlenemedi - önbelleğe düşülüyor");
                            return OnbellektenYukle();
                        }

                        // Stamped with the local clock before caching, so the cached copy records
                        // when it was fetched; the cache log prints this time.
                        paket.AlinmaZamani = DateTime.Now;
                        _zamanlama = paket;
                        // The offset is computed from this response before the cache is written; a
                        // later cache load sets it back to zero.
                        SaatFarkiniGuncelle(paket);
                        OnbellegeYaz(paket);
                        Log(string.Format("✓ {0} ders saati alındı. Geri sayım: {1}, Yoklama: {2}",
                            paket.DersSaatleri.Count,
                            paket.Ayarlar.GeriSayimAktif ? "açık" : "kapalı",
                            paket.Ayarlar.YoklamaAktif ? "açık" : "kapalı"));
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Hata: " + ex.Message + " - önbelleğe düşülüyor");
                return OnbellektenYukle();
            }
        }

        /// <param name="an">Verilmezse <see cref="Simdi"/> kullanılır</param>
        public GeriSayimDurumu GeriSayimHesapla(DateTime? an = null)
        {
            var dersler = _zamanlama == null ? null : _zamanlama.DersSaatleri;
            var ayarlar = _zamanlama == null ? null : _zamanlama.Ayarlar;
            return GeriSayimHesaplayici.Hesapla(dersler, ayarlar, an ?? Simdi);
        }

        public DersSaati SuAnkiVeyaYaklasanDers(DateTime? an = null)
        {
            var dersler = _zamanlama == null ? null : _zamanlama.DersSaatleri;
            return GeriSayimHesaplayici.SuAnkiVeyaYaklasanDers(dersler, an ?? Simdi);
        }

        public System.Collections.Generic.List<DersSaati> GununDersleri(DateTime? an = null)
        {
            var dersler = _zamanlama == null ? null : _zamanlama.DersSaatleri;
            return GeriSayimHesaplayici.GununDersleri(dersler, an ?? Simdi);
        }

        private void SaatFarkiniGuncelle(TahtaZamanlama paket)
        {
            // A default SunucuZamani means the response had none, and the previous offset is kept.
            if (paket.SunucuZamani == default(DateTime))
                return;

            TimeSpan fark = paket.SunucuZamani - DateTime.Now;
            // Example: a server time of 10:05:00 against a local time of 10:00:00 gives +5
            // minutes, which is applied; a gap of 8 seconds resets the offset to zero.
            if (Math.Abs(fark.TotalSeconds) < 10)
            {
                _saatFarki = TimeSpan.Zero;
                return;
            }

            _saatFarki = fark;
            Log(string.Format("Tahta saati {0:F1} dk kaymış, geri sayım düzeltiliyor", fark.TotalMinutes));
        }

        private bool OnbellektenYukle()
        {
            try
            {
                if (!File.Exists(_onbellekYolu))
                {
                    Log("Önbellek yok");
                    return false;
                }

                string json = File.ReadAllText(_onbellekYolu);
                var paket = JsonConvert.DeserializeObject<TahtaZamanlama>(json);
                // A file that deserializes to null returns false and leaves the current schedule
                // in place.
                if (paket == null)
                    return false;

                _zamanlama = paket;
                _saatFarki = TimeSpan.Zero; // önbellekte saat farkı bilinmiyor
                Log(string.Format("Önbellekten yüklendi ({0} ders saati, alınma: {1:dd.MM.yyyy HH:mm})", paket.DersSaatleri.Count, paket.AlinmaZamani));
                return true;
            }
            catch (Exception ex)
            {
                Log("Önbellek okunamadı: " + ex.Message);
                return false;
            }
        }

        private void OnbellegeYaz(TahtaZamanlama paket)
        {
            try
            {
                string dizin = Path.GetDirectoryName(_onbellekYolu);
                if (!string.IsNullOrEmpty(dizin) && !Directory.Exists(dizin))
                    Directory.CreateDirectory(dizin);

                // A failed write is only logged; the schedule already in memory stays in use.
                File.WriteAllText(_onbellekYolu, JsonConvert.SerializeObject(paket));
            }
            catch (Exception ex)
            {
                Log("Önbellek yazılamadı: " + ex.Message);
            }
        }

        internal static string OnbellekYoluBelirle()
        {
            // The file lives in a fixed folder under the user's local application data, so every
            // run reads and writes the same copy.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "FenrarioEtkilesimliTahta",
                "ders-saatleri.json");
        }

        private static void Log(string mesaj)
        {
            TahtaLog.Yaz("DERS SAATI", mesaj);
        }

        public void Dispose()
        {
            // After this, SendAsync throws ObjectDisposedException, which YenileAsync catches, so
            // it can only fall back to the cache.
            if (_httpClient != null)
                _httpClient.Dispose();
        }
    }
}
