/*
 * The parts that talk to the school's server, run against the stand-in: the signed schedule and
 * its cache, the board record, board registration and the attendance calls with their error
 * paths. A closed port stands for a server that is down.
 */
using DordaVel.Models;
using DordaVel.Properties;
using DordaVel.Services;
using DordaVel.WebClientEngine;
using DordaVel.WebServerEngine.Models;
using RenvoVan.Models.InteractiveBoard;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace DordaVel.Tests
{
    [Collection("Sunucu")]
    public class SunucuTestleri
    {
        /// <summary>
        /// The PIN "123456" below is expected to be valid for this teacher id.
        /// </summary>
        private static readonly Guid Ogretmen = Guid.Parse("0a000000-0000-4000-8000-000000000001");
        private static readonly Guid Sinif = Guid.Parse("0b000000-0000-4000-8000-000000000001");

        /// <summary>
        /// xUnit builds a new instance for each test. Every test therefore starts pointed at the
        /// school server and with a non-empty private board Guid.
        /// </summary>
        public SunucuTestleri()
        {
            Settings.Default.TahtaApiBaseUrl = Ortam.SunucuAdresi;
            if (Settings.Default.GuidPrivate == Guid.Empty)
                Settings.Default.GuidPrivate = Guid.NewGuid();
        }

        /// <summary>
        /// Swaps the API base address for one action and restores it in finally, even when an
        /// assert inside fails, so later tests see the normal address.
        /// </summary>
        private static void AdresleCalistir(string adres, Action islem)
        {
            Settings.Default.TahtaApiBaseUrl = adres;
            try { islem(); }
            finally { Settings.Default.TahtaApiBaseUrl = Ortam.SunucuAdresi; }
        }

        [Fact]
        public void DersSaatleri_ImzaliIstekleAlinirOnbellegeYazilir_SunucuYokkenOnbellektenOkunur()
        {
            // Removes any cache from earlier runs, so the first refresh can only succeed by
            // reaching the server.
            File.Delete(DersSaatiService.OnbellekYoluBelirle());
            using (var servis = new DersSaatiService())
            {
                Assert.True(servis.YenileAsync().Result);
                Assert.Equal(999999, servis.Zamanlama.MebKodu);
                Assert.Equal("9-A", servis.Zamanlama.SubeAdi);
                // The week holds 168 entries, which is 7 × 24, and the same expected data gives 24
                // for today below.
                Assert.Equal(168, servis.Zamanlama.DersSaatleri.Count);
                Assert.True(servis.Zamanlama.Ayarlar.YoklamaAktif);
                Assert.Equal(24, servis.GununDersleri().Count);
                Assert.NotNull(servis.SuAnkiVeyaYaklasanDers());
                // A successful refresh writes the cache file.
                Assert.True(File.Exists(DersSaatiService.OnbellekYoluBelirle()));
            }

            AdresleCalistir(Ortam.KapaliAdres, () =>
            {
                using (var servis = new DersSaatiService())
                {
                    // The server is unreachable, but a new service still loads the full 168
                    // entries from the cache written above.
                    Assert.True(servis.YenileAsync().Result);
                    Assert.Equal(168, servis.Zamanlama.DersSaatleri.Count);
                }
            });
            // Once the cache is gone as well, the service has nowhere left to load from.
            File.Delete(DersSaatiService.OnbellekYoluBelirle());
            AdresleCalistir(Ortam.KapaliAdres, () =>
            {
                using (var servis = new DersSaatiService())
                {
                    // The refresh fails, the service stays not ready, and no countdown can be
                    // computed.
                    Assert.False(servis.YenileAsync().Result);
                    Assert.False(servis.Hazir);
                    Assert.Null(servis.GeriSayimHesapla());
                }
            });
        }

        [Fact]
        public void Imza_EksikVeyaYanlisImzaReddedilir()
        {
            string adres = Ortam.SunucuAdresi + "/api/board-schedule/" + Settings.Default.GuidPrivate;
            // A request without signature headers gets 401.
            Assert.Equal(HttpStatusCode.Unauthorized, Ortam.Http.GetAsync(adres).Result.StatusCode);

            var istek = new HttpRequestMessage(HttpMethod.Get, adres);
            // Imzala adds the signature headers to the same schedule request.
            TahtaImza.Imzala(istek, "tahta");
            Assert.Equal(HttpStatusCode.OK, Ortam.Http.SendAsync(istek).Result.StatusCode);

            var bozuk = new HttpRequestMessage(HttpMethod.Get, adres);
            TahtaImza.Imzala(bozuk, "tahta");
            // Swapping the timestamp header for "1" after signing must be rejected. The server
            // checks the timestamp, not only that the header is present.
            bozuk.Headers.Remove(TahtaImza.ZamanBasligi);
            bozuk.Headers.Add(TahtaImza.ZamanBasligi, "1");
            Assert.Equal(HttpStatusCode.Unauthorized, Ortam.Http.SendAsync(bozuk).Result.StatusCode);
        }

        [Fact]
        public void TahtaBilgisi_SunucudakiDoluAlanlarAyarlaraGecer()
        {
            // The local values deliberately differ from the server's, so each assertion below
            // proves an overwrite.
            Settings.Default.Description = "Eski";
            Settings.Default.ClassLevel = 0;
            Settings.Default.LocationIsClass = false;
            // Wait blocks until the sync has finished before the settings are read.
            TahtaBilgisiEsitleme.EsitleAsync().Wait();
            Assert.Equal("9-A sınıfı tahtası", Settings.Default.Description);
            Assert.Equal("A blok 2. kat", Settings.Default.Location);
            Assert.Equal("9-A", Settings.Default.Branch);
            // ClassLevel goes from 0 to the server's 11.
            Assert.Equal(11, Settings.Default.ClassLevel);
            Assert.True(Settings.Default.LocationIsClass);

            Settings.Default.Description = "Yerel";
            // With the server unreachable, the sync completes without throwing and the local
            // description is kept.
            AdresleCalistir(Ortam.KapaliAdres, () => TahtaBilgisiEsitleme.EsitleAsync().Wait());
            Assert.Equal("Yerel", Settings.Default.Description);
        }

        [Fact]
        public void TahtaKaydi_SaglikDenetimiVeAyarlarinGonderilmesi()
        {
            var istemci = new WebClientControl();
            // The default settings reach the server. A ServerInfo on the unused port reports
            // false.
            Assert.True(istemci.HealthCheckServer());
            Assert.False(istemci.HealthCheckServer(new ServerInfo { IpAddress = "localhost", Port = 5099 }));

            var ayarlar = new BoardSetting();
            // LoadSettings fills the contract from stored settings, so PrivateGuid is this board's
            // Guid.
            ayarlar.LoadSettings();
            Assert.Contains(ayarlar.PrivateGuid.ToString(), istemci.RegisterBoard(ayarlar));
            // The server must have logged a "kayit" record carrying that Guid.
            Assert.Contains(Ortam.Kayitlar(), k => (string)k["tur"] == "kayit" && (Guid)k["icerik"]["privateGuid"] == ayarlar.PrivateGuid);

            // Changing only ServerPort sends the registration to an address with no listener.
            ayarlar.ServerPort = 5099;
            // That registration throws an exception whose message starts with "WebClient Error".
            Assert.StartsWith("WebClient Error", Assert.ThrowsAny<Exception>(() => istemci.RegisterBoard(ayarlar)).Message);
        }

        [Fact]
        public void Yoklama_DersOgretmenPinOgrencilerVeKayit()
        {
            string tahta = Settings.Default.GuidPrivate.ToString();
            using (var servis = new YoklamaService())
            {
                var baglam = servis.DersBaglamiGetirAsync(999999, "9-A", 3, 2, tahta).Result;
                Assert.True(baglam.Bulundu);
                Assert.True(baglam.Onerilen.GecerliDers);
                // The suggested lesson is Fizik.
                Assert.Equal("Fizik", baglam.Onerilen.DersAdi);
                // Two options are offered.
                Assert.Equal(2, baglam.Secenekler.Count);
                // The same query with a different MEB code finds nothing.
                Assert.False(servis.DersBaglamiGetirAsync(1, "9-A", 3, 2, tahta).Result.Bulundu);
                // The teacher list for this MEB code returns three teachers.
                Assert.Equal(3, servis.OgretmenListesiGetirAsync(999999, tahta).Result.Ogretmenler.Count);

                // A wrong PIN returns null and leaves a readable message in SonHata.
                Assert.Null(servis.PinDogrulaAsync("000000", 999999, Ogretmen, tahta).Result);
                Assert.Equal("PIN hatalı. Yeniden deneyin.", servis.SonHata);

                var oturum = servis.PinDogrulaAsync("123456", 999999, Ogretmen, tahta).Result;
                // A successful call clears the earlier error.
                Assert.Null(servis.SonHata);
                Assert.True(oturum.TokenGecerli);
                Assert.Equal("Ayşe Yılmaz", oturum.AdSoyad);
                // The valid session returns four status types.
                Assert.Equal(4, servis.DurumTipleriGetirAsync(oturum).Result.Count);

                var ogrenciler = servis.OgrencileriGetirAsync(oturum, Sinif, 1).Result;
                Assert.Equal(5, ogrenciler.Count);
                // Exactly one student is on duty…
                Assert.Single(ogrenciler, o => o.NobetciMi);
                // …and exactly one already has a daily absence code.
                Assert.Single(ogrenciler, o => o.GunlukDevamsizlikKodID != null);
                // The chosen status of the second student is set to 2.
                ogrenciler[1].SecilenDurum = 2;

                var ders = new YoklamaDersi { SinifID = Sinif, KisiID = Ogretmen, DersSirasi = 1 };
                Assert.True(servis.KaydetAsync(oturum, ders, 1, ogrenciler).Result.Basarili);
                var kayit = Ortam.Kayitlar().Last(k => (string)k["tur"] == "yoklama")["icerik"];
                // The server's latest attendance record shows Durum 2 for the second student, so
                // the chosen value is sent unchanged.
                Assert.Equal(2, (int)kayit["yoklama"]["Ogrenciler"][1]["Durum"]);

                // An unknown token with an expiry still in the future is rejected by the server,
                // not filtered out locally.
                var sahte = new YoklamaOturumu { Token = "bilinmeyen", SonGecerlilik = DateTime.UtcNow.AddHours(1) };
                var sonuc = servis.KaydetAsync(sahte, ders, 1, ogrenciler).Result;
                Assert.False(sonuc.Basarili);
                // The failed save carries a message starting "Oturum geçersiz".
                Assert.StartsWith("Oturum geçersiz", sonuc.Mesaj);
                // With an invalid session the student call returns an empty list, not null.
                Assert.Empty(servis.OgrencileriGetirAsync(sahte, Sinif, 1).Result);
                // An expiry one second in the past makes TokenGecerli false whatever the token is.
                Assert.False(new YoklamaOturumu { Token = "t", SonGecerlilik = DateTime.UtcNow.AddSeconds(-1) }.TokenGecerli);
            }
        }

        [Fact]
        public void Yoklama_SunucuYokkenOkunurHataVerir()
        {
            AdresleCalistir(Ortam.KapaliAdres, () =>
            {
                using (var servis = new YoklamaService())
                {
                    // An unreachable server makes the call return null and sets the connection
                    // message.
                    Assert.Null(servis.OgretmenListesiGetirAsync(999999, "t").Result);
                    Assert.Equal("Sunucuya ulaşılamadı. Bağlantıyı kontrol edin.", servis.SonHata);
                    var sonuc = servis.KaydetAsync(new YoklamaOturumu(), new YoklamaDersi(), 1, new System.Collections.Generic.List<YoklamaOgrenci>()).Result;
                    // A failed save reuses SonHata as its message.
                    Assert.Equal(servis.SonHata, sonuc.Mesaj);
                }
            });
        }
    }
}
