/*
 * The attendance calls to the school's server, under Settings.TahtaApiBaseUrl. Every request is
 * signed with TahtaImza and carries JSON through Newtonsoft; once a PIN opens a session its token
 * goes in the Authorization header. Any failure (no server, an error status, an unreadable body)
 * is logged, its readable message (the server's own where it sent one) is put in SonHata, and the
 * call returns null, an empty list (students) or YoklamaKayitSonucu.Hata (save). SonHata is
 * cleared at the start of each call.
 */
using DordaVel.Models;
using DordaVel.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DordaVel.Services
{
    /// <summary>
    /// One HttpClient serves every call of an instance and is released only by Dispose, so an
    /// instance is kept and reused rather than built per request.
    /// </summary>
    public class YoklamaService : IDisposable
    {
        /// <summary>
        /// A request that runs past 20 seconds ends in an exception, which the general catch in
        /// GonderAsync turns into the "Sunucuya ulaşılamadı" message.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        /// <summary>Son çağrının hata metni; başarıda null</summary>
        public string SonHata { get; private set; }

        /// <summary>
        /// No PIN session exists yet, so no Authorization header is sent. The given tahtaId signs
        /// the request and is also repeated in the JSON body, whose keys are the anonymous property
        /// names as written (MebKodu, Sube, Gun, DersSirasi, TahtaId).
        /// </summary>
        public Task<DersBaglamiYaniti> DersBaglamiGetirAsync(long mebKodu, string sube, int gun, int dersSirasi, string tahtaId)
        {
            return GonderAsync<DersBaglamiYaniti>(HttpMethod.Post, "/api/yoklama/ders-baglami", null, tahtaId,
                new { MebKodu = mebKodu, Sube = sube, Gun = gun, DersSirasi = dersSirasi, TahtaId = tahtaId });
        }

        public Task<OgretmenListesiYaniti> OgretmenListesiGetirAsync(long mebKodu, string tahtaId)
        {
            return GonderAsync<OgretmenListesiYaniti>(HttpMethod.Post, "/api/yoklama/ogretmenler", null, tahtaId,
                new { MebKodu = mebKodu, TahtaId = tahtaId });
        }

        /// <summary>
        /// On success the returned session is what later calls take as oturum, and its TokenGecerli
        /// says whether it can still be used. A rejected PIN gives null, with SonHata holding the
        /// server's "mesaj" text when it sent one.
        /// </summary>
        public Task<YoklamaOturumu> PinDogrulaAsync(string pin, long mebKodu, Guid kisiId, string tahtaId)
        {
            return GonderAsync<YoklamaOturumu>(HttpMethod.Post, "/api/yoklama/pin", null, tahtaId,
                new { Pin = pin, MebKodu = mebKodu, KisiID = kisiId, TahtaId = tahtaId });
        }

        public Task<List<DevamsizlikDurumu>> DurumTipleriGetirAsync(YoklamaOturumu oturum)
        {
            // Calls made after a session is opened take the board id from TahtaId() instead of a
            // parameter. A GET carries no body.
            return GonderAsync<List<DevamsizlikDurumu>>(HttpMethod.Get, "/api/yoklama/durumlar", oturum, TahtaId(), null);
        }

        /// <summary>
        /// Because a failure returns an empty list, the result looks the same as a class with no
        /// students. SonHata is null only on success, so it tells the two apart.
        /// </summary>
        public async Task<List<YoklamaOgrenci>> OgrencileriGetirAsync(YoklamaOturumu oturum, Guid sinifId, int dersSirasi)
        {
            var liste = await GonderAsync<List<YoklamaOgrenci>>(HttpMethod.Get,
                "/api/yoklama/ogrenciler?sinifId=" + sinifId + "&dersSirasi=" + dersSirasi, oturum, TahtaId(), null);
            return liste ?? new List<YoklamaOgrenci>();
        }

        public async Task<YoklamaKayitSonucu> KaydetAsync(YoklamaOturumu oturum, YoklamaDersi ders, int dersSirasi, List<YoklamaOgrenci> ogrenciler)
        {
            // ogrenciler and ders must not be null, because this body is built before GonderAsync
            // and outside its try. Each student's SecilenDurum is sent under the key Durum.
            var govde = new
            {
                ders.SinifID,
                ders.SinifDersID,
                ders.DersID,
                ders.KisiID,
                DersSirasi = dersSirasi,
                Ogrenciler = ogrenciler.Select(o => new { o.OgrenciID, Durum = o.SecilenDurum }).ToList()
            };
            // The reply's content is never used. Any reply that deserializes to a non-null JToken
            // counts as saved.
            var yanit = await GonderAsync<JToken>(HttpMethod.Post, "/api/yoklama/kaydet", oturum, TahtaId(), govde);
            // GonderAsync has already filled SonHata on failure, and that text is what the result
            // carries.
            return yanit == null ? YoklamaKayitSonucu.Hata(SonHata) : YoklamaKayitSonucu.Basari();
        }

        /// <summary>
        /// GuidPrivate is the board's own id, which Startup creates and saves on first run when it
        /// is still empty.
        /// </summary>
        private static string TahtaId()
        {
            return Settings.Default.GuidPrivate.ToString();
        }

        /// <summary>
        /// The steps run in this order: clear SonHata, build the address, add the body and the
        /// bearer token, sign, send, read the body, check the status, deserialize. Every failure
        /// path ends in Hata, so the result is null together with a message.
        /// </summary>
        private async Task<T> GonderAsync<T>(HttpMethod yontem, string yol, YoklamaOturumu oturum, string tahtaId, object govde) where T : class
        {
            SonHata = null;
            try
            {
                string adres = (Settings.Default.TahtaApiBaseUrl ?? string.Empty).TrimEnd('/') + yol;
                using (var istek = new HttpRequestMessage(yontem, adres))
                {
                    if (govde != null)
                        istek.Content = new StringContent(JsonConvert.SerializeObject(govde), Encoding.UTF8, "application/json");
                    if (oturum != null)
                        istek.Headers.Authorization = new AuthenticationHeaderValue("Bearer", oturum.Token);
                    // Signing needs RequestUri, so it comes after the request is built. The signed
                    // text uses AbsolutePath, which leaves out the query string, so the ?sinifId=…
                    // part does not change the signature.
                    TahtaImza.Imzala(istek, tahtaId);

                    using (var yanit = await _httpClient.SendAsync(istek))
                    {
                        // The body is read before the status check so that an error reply's
                        // "mesaj" can be shown.
                        string json = await yanit.Content.ReadAsStringAsync();
                        // For example, a 401 carrying {"mesaj":"…"} puts that text in SonHata. A
                        // 500 with a body that is not JSON gives "Sunucu isteği reddetti (HTTP
                        // 500)."
                        if (!yanit.IsSuccessStatusCode)
                            return Hata<T>(yol, SunucuMesaji(json) ?? "Sunucu isteği reddetti (HTTP " + (int)yanit.StatusCode + ").");

                        var sonuc = JsonConvert.DeserializeObject<T>(json);
                        // A success body that deserializes to null is treated the same as an
                        // unreadable one.
                        return sonuc ?? Hata<T>(yol, "Sunucunun yanıtı okunamadı.");
                    }
                }
            }
            catch (JsonException)
            {
                // This catch has to come before the general one, because JsonException is also an
                // Exception. A malformed success body lands here, not in the "server unreachable"
                // branch.
                return Hata<T>(yol, "Sunucunun yanıtı okunamadı.");
            }
            catch (Exception ex)
            {
                // The exception's own text is logged here, and Hata then logs the user-facing
                // text, so a network failure writes two log lines.
                TahtaLog.Yaz("YOKLAMA", yol + ": " + ex.Message);
                return Hata<T>(yol, "Sunucuya ulaşılamadı. Bağlantıyı kontrol edin.");
            }
        }

        /// <summary>
        /// Hata always returns null, so "return Hata&lt;T&gt;(…)" both records the failure and
        /// yields the failure result.
        /// </summary>
        private T Hata<T>(string yol, string mesaj) where T : class
        {
            SonHata = mesaj;
            TahtaLog.Yaz("YOKLAMA", yol + ": " + mesaj);
            return null;
        }

        /// <summary>Sunucunun gönderdiği {"mesaj": "..."} metni; yoksa null</summary>
        private static string SunucuMesaji(string json)
        {
            try
            {
                var nesne = JObject.Parse(json);
                JToken mesaj;
                // The key is matched ignoring case, so "Mesaj" works too. A body that is empty,
                // not JSON, or not an object makes Parse throw a JsonException, which gives null.
                return nesne.TryGetValue("mesaj", StringComparison.OrdinalIgnoreCase, out mesaj) ? (string)mesaj : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            // After Dispose, any further call fails and takes the general catch path.
            _httpClient.Dispose();
        }
    }
}
