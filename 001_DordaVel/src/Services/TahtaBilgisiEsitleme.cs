/*
 * Fetches the board's record as JSON from '/api/boards/' plus the board's GuidPrivate and copies
 * its description, location, branch and class level into the application settings. The settings
 * are saved only if something changed. Non-blank server values overwrite local ones, while
 * missing, null or blank fields leave local values alone. Nothing happens without a board id or
 * base URL, and HTTP errors and exceptions are only logged, so callers never see a failure.
 */
using DordaVel.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace DordaVel.Services
{
    /// <summary>
    /// Tahtanın açıklama ve konum bilgisini, tahta kimliğine dayalı olarak sunucudan çeker.
    /// </summary>
    public static class TahtaBilgisiEsitleme
    {
        /// <summary>
        /// One client is shared by all calls; a request running past 20 seconds throws and ends in
        /// the catch below.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        public static async Task EsitleAsync()
        {
            string guid = Settings.Default.GuidPrivate.ToString();
            // The trailing '/' is trimmed so the base joined with '/api/boards/' never has a
            // double slash.
            string tabanUrl = (Settings.Default.TahtaApiBaseUrl ?? string.Empty).TrimEnd('/');
            if (Settings.Default.GuidPrivate == Guid.Empty || string.IsNullOrWhiteSpace(tabanUrl))
                return;

            try
            {
                string json;
                using (var yanit = await Http.GetAsync(tabanUrl + "/api/boards/" + guid))
                {
                    if (!yanit.IsSuccessStatusCode)
                    {
                        TahtaLog.Yaz("TAHTA", "Tahta bilgisi alınamadı: HTTP " + ((int)yanit.StatusCode));
                        return;
                    }
                    json = await yanit.Content.ReadAsStringAsync();
                }

                // JObject.Parse throws when the body is not a JSON object, and the catch below
                // logs it.
                var tahtaBilgisi = JObject.Parse(json);
                var ayarlar = Settings.Default;
                bool degisti = false;

                // Sunucudaki değer doluysa yerel ayarı ezer.
                string aciklama = Alan(tahtaBilgisi, "aciklama");
                if (!string.IsNullOrWhiteSpace(aciklama) && aciklama != ayarlar.Description)
                {
                    TahtaLog.Yaz("TAHTA", "Açıklama sunucudan alındı: '" + ayarlar.Description + "' -> '" + aciklama + "'");
                    ayarlar.Description = aciklama;
                    degisti = true;
                }

                string lokasyon = Alan(tahtaBilgisi, "lokasyon");
                if (!string.IsNullOrWhiteSpace(lokasyon) && lokasyon != ayarlar.Location)
                {
                    TahtaLog.Yaz("TAHTA", "Konum sunucudan alındı: '" + ayarlar.Location + "' -> '" + lokasyon + "'");
                    ayarlar.Location = lokasyon;
                    degisti = true;
                }

                string subeAdi = Alan(tahtaBilgisi, "subeAdi");
                if (!string.IsNullOrWhiteSpace(subeAdi) && subeAdi != ayarlar.Branch)
                {
                    TahtaLog.Yaz("TAHTA", "Şube sunucudan alındı: '" + ayarlar.Branch + "' -> '" + subeAdi + "'");
                    ayarlar.Branch = subeAdi;
                    degisti = true;
                }

                // Yalnız pozitif seviye uygulanır
                int seviyeId;
                // The token's text is parsed, so both 5 and "5" give 5. Missing or non-numeric
                // values fail the parse and are ignored.
                if (int.TryParse(Alan(tahtaBilgisi, "seviyeID"), out seviyeId) && seviyeId > 0)
                {
                    // This also applies when the level is unchanged but LocationIsClass is false,
                    // so a positive server level always leaves the board marked as a class.
                    if (seviyeId != ayarlar.ClassLevel || !ayarlar.LocationIsClass)
                    {
                        TahtaLog.Yaz("TAHTA", "Seviye sunucudan alındı: " + ayarlar.ClassLevel + " -> " + seviyeId);
                        ayarlar.ClassLevel = seviyeId;
                        ayarlar.LocationIsClass = true;
                        degisti = true;
                    }
                }

                if (degisti)
                    ayarlar.Save();
            }
            catch (Exception ex)
            {
                TahtaLog.Yaz("TAHTA", "Tahta bilgisi eşitlenemedi: " + ex.Message);
            }
        }

        private static string Alan(JObject nesne, string ad)
        {
            JToken deger;
            // The name is matched case-insensitively and a JSON null counts as missing. Other
            // tokens become their text, so the number 5 yields '5'.
            if (!nesne.TryGetValue(ad, StringComparison.OrdinalIgnoreCase, out deger) || deger.Type == JTokenType.Null)
                return null;
            return deger.ToString().Trim();
        }
    }
}
