/*
 * The program as it starts: UiControl.Startup on a UI thread of its own, against the server
 * stand-in. Then the local web API on its real port, commands over SignalR sent through the
 * stand-in, the countdown window, attendance opened from the lock screen, and last the exit.
 * The tests run in name order, since the exit ends the program.
 */
using DordaVel.Models;
using DordaVel.Properties;
using DordaVel.Services;
using DordaVel.Ui;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WPC;
using Xunit;

namespace DordaVel.Tests
{
    /// <summary>
    /// Starts the program once for all of TahtaTestleri and keeps it running until Dispose or the
    /// exit test ends it.
    /// </summary>
    public sealed class TahtaOrtami : IDisposable
    {
        /// <summary>
        /// The thread runs as a background thread, so a UI that never closes does not keep the test
        /// process alive.
        /// </summary>
        public readonly Thread UiIsParcacigi;
        public FormKilitEkrani KilitEkrani;

        public TahtaOrtami()
        {
            // Set before startup, so the program reaches the school server from its first request.
            Settings.Default.TahtaApiBaseUrl = Ortam.SunucuAdresi;
            var hazir = new ManualResetEventSlim();
            UiIsParcacigi = new Thread(() =>
            {
                // The first Startup call creates the lock screen. It is stored before hazir.Set,
                // so the constructor's Wait sees the field filled.
                KilitEkrani = (FormKilitEkrani)UiControl.Startup();
                hazir.Set();
                // The message loop runs on a second Startup call. Test A asserts that Startup
                // returns the same instance, so the loop drives that lock screen.
                Application.Run(UiControl.Startup());
            });
            // Windows Forms needs a single-threaded apartment.
            UiIsParcacigi.SetApartmentState(ApartmentState.STA);
            UiIsParcacigi.IsBackground = true;
            UiIsParcacigi.Start();
            // Blocks until the lock screen exists.
            hazir.Wait();
            // Gives the program up to 60 seconds to report its SignalR registration. The result is
            // ignored here; a missing record fails test A instead.
            Ortam.Bekle(() => Kayit("SignalRConnectionRegister") != null, 60);
        }

        public static JToken Kayit(string tur)
        {
            // Returns the newest record of the given type whose payload senderId, or privateGuid
            // when there is no senderId, equals this board's private Guid.
            return Ortam.Kayitlar().LastOrDefault(k => (string)k["tur"] == tur
                && (Guid)(k["icerik"]["senderId"] ?? k["icerik"]["privateGuid"]) == Settings.Default.GuidPrivate);
        }

        public T Oku<T>(Func<T> islem)
        {
            // Invoke runs the delegate on the UI thread and waits for it, then casts the result
            // back. Tests reach controls only through this, because controls belong to that
            // thread.
            return (T)KilitEkrani.Invoke(islem);
        }

        public void Dispose()
        {
            // Skips shutdown when the exit test has already ended the UI thread.
            if (UiIsParcacigi.IsAlive)
            {
                UiControl.ExitApplication();
                // Waits at most 15 seconds for the program to close.
                UiIsParcacigi.Join(15000);
            }
        }
    }

    [Collection("Sunucu")]
    [TestCaseOrderer("DordaVel.Tests.AdaGoreSirala", "DordaVel.Tests")]
    public class TahtaTestleri : IClassFixture<TahtaOrtami>
    {
        /// <summary>
        /// The common Guid is accepted by some web API routes. Test B lists which ones.
        /// </summary>
        private static readonly Guid Ortak = Settings.Default.GuidCommon;
        private readonly TahtaOrtami _tahta;

        public TahtaTestleri(TahtaOrtami tahta)
        {
            _tahta = tahta;
        }

        private static string Ozel
        {
            // Read on each access, so the current stored value is always used.
            get { return Settings.Default.GuidPrivate.ToString(); }
        }

        private static HttpStatusCode Api(string yol, out string govde)
        {
            // Port 35350 is where the program's local web API listens. The status is returned, not
            // thrown, so tests can assert 403 and 405.
            var yanit = Ortam.Http.GetAsync("http://localhost:35350/api/" + yol).Result;
            govde = yanit.Content.ReadAsStringAsync().Result;
            return yanit.StatusCode;
        }

        private static HttpStatusCode Api(string yol)
        {
            string govde;
            return Api(yol, out govde);
        }

        private static string GucKaydi()
        {
            // Gives empty text when the power log does not exist yet, so a Length baseline of 0
            // still works.
            return File.Exists(WindowsPowerControl.KayitDosyasi) ? File.ReadAllText(WindowsPowerControl.KayitDosyasi) : string.Empty;
        }

        private static T Alan<T>(object nesne, string ad)
        {
            // Reads a private instance field by name through reflection. Renaming that field makes
            // GetField return null, and this call then throws.
            return (T)nesne.GetType().GetField(ad, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(nesne);
        }

        private static int EkranRengi(Point nokta)
        {
            // Copies the one screen pixel at nokta and returns its ARGB value. Tests use it to see
            // which window is on top at that point.
            using (var resim = new Bitmap(1, 1))
            {
                using (var g = Graphics.FromImage(resim))
                    g.CopyFromScreen(nokta, Point.Empty, resim.Size);
                return resim.GetPixel(0, 0).ToArgb();
            }
        }

        [Fact]
        public void A_Baslangic_TekKilitEkraniKayitVeKilitSayfasi()
        {
            // A later Startup call returns the existing lock screen, so only one instance exists.
            Assert.Same(_tahta.KilitEkrani, UiControl.Startup());
            Assert.NotEqual(Guid.Empty, UiControl.GuidPrivate);
            // The program starts locked.
            Assert.True(UiControl.GetLockStatus());
            Assert.NotNull(TahtaOrtami.Kayit("kayit"));
            // The registration record's parameters must be true.
            Assert.True((bool)TahtaOrtami.Kayit("SignalRConnectionRegister")["icerik"]["parameters"]);

            // Polled because the button only becomes visible some time after startup.
            Assert.True(Ortam.Bekle(() => _tahta.Oku(() => _tahta.KilitEkrani.btnYoklama.Visible)));
            Assert.Equal("9-A sınıfı tahtası", _tahta.Oku(() => _tahta.KilitEkrani.lblAciklama.Text));
            // The location and the branch are joined with " · ".
            Assert.Equal("A blok 2. kat · 9-A", _tahta.Oku(() => _tahta.KilitEkrani.lblKonum.Text));
            var dersler = _tahta.Oku(() => _tahta.KilitEkrani.lstDersler.Items.Cast<string>().ToList());
            Assert.Equal(24, dersler.Count);
            // Exactly one of today's 24 lines is marked with "▶".
            Assert.Single(dersler, d => d.StartsWith("▶"));
            Assert.True(_tahta.Oku(() => _tahta.KilitEkrani.Visible));
        }

        [Fact]
        public void B_WebApi_GuidDenetimiVeKilit()
        {
            string govde;
            // The common Guid opens HealthCheck and GetPrivateGuid.
            Assert.Equal(HttpStatusCode.OK, Api("Default/HealthCheck/" + Ortak));
            Assert.Equal(HttpStatusCode.OK, Api("Default/GetPrivateGuid/" + Ortak, out govde));
            // The body is a JSON string, so the private Guid comes back in quotes.
            Assert.Equal("\"" + Ozel + "\"", govde);
            // The private Guid is refused on GetPrivateGuid, a missing Guid is refused, User
            // routes refuse the common Guid, and text that is not a Guid gets 403.
            Assert.Equal(HttpStatusCode.Forbidden, Api("Default/GetPrivateGuid/" + Ozel));
            Assert.Equal(HttpStatusCode.Forbidden, Api("Default/HealthCheck"));
            Assert.Equal(HttpStatusCode.Forbidden, Api("User/Status/" + Ortak));
            Assert.Equal(HttpStatusCode.Forbidden, Api("Power/Shutdown/guid-degil"));

            Assert.Equal(HttpStatusCode.OK, Api("User/UnlockScreen/" + Ozel));
            Assert.Equal(HttpStatusCode.OK, Api("User/Status/" + Ozel, out govde));
            Assert.Equal("false", govde);
            Assert.False(_tahta.Oku(() => _tahta.KilitEkrani.Visible));
            // Polls until the server logs a LockStatusUpdate of false. The ?. covers the case
            // where no such record exists yet.
            Assert.True(Ortam.Bekle(() => TahtaOrtami.Kayit("LockStatusUpdate")?["icerik"]["parameters"].Value<bool>() == false));

            Assert.Equal(HttpStatusCode.OK, Api("User/LockScreen/" + Ozel));
            Assert.Equal(HttpStatusCode.OK, Api("User/Status/" + Ozel, out govde));
            Assert.Equal("true", govde);
            Assert.True(_tahta.Oku(() => _tahta.KilitEkrani.Visible));
            // No ?. is needed here, because the unlock step above has already produced a record.
            Assert.True(Ortam.Bekle(() => TahtaOrtami.Kayit("LockStatusUpdate")["icerik"]["parameters"].Value<bool>()));
        }

        [Fact]
        public void C_WebApi_GucOturumVeWebSayfasi()
        {
            // Baseline length, so only lines appended by this test are examined.
            int once = GucKaydi().Length;
            foreach (var yol in new[] { "User/Lock/", "User/Logoff/", "Power/Shutdown/", "Power/Restart/" })
                Assert.Equal(HttpStatusCode.OK, Api(yol + Ozel));
            // Satırlar "yyyy-MM-dd HH:mm:ss İşlem" biçiminde.
            var islemler = GucKaydi().Substring(once).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Substring(20));
            // The 20 characters removed from each line above are the 19-character timestamp and
            // its space. The route "Logoff" is logged as "LogOff", and the order must match the
            // calls.
            Assert.Equal(new[] { "Lock", "LogOff", "Shutdown", "Restart" }, islemler);

            var guc = new WindowsPowerControl();
            // Sleep and hibernate expect OK only where the machine supports them, and 405
            // otherwise, so the test passes either way.
            Assert.Equal(guc.SleepSupported ? HttpStatusCode.OK : HttpStatusCode.MethodNotAllowed, Api("Power/Sleep/" + Ozel));
            Assert.Equal(guc.HibernateSupported ? HttpStatusCode.OK : HttpStatusCode.MethodNotAllowed, Api("Power/Hibernate/" + Ozel));

            // The browser log path comes from TARAYICI_KAYDI, with a fixed fallback.
            string kayit = Environment.GetEnvironmentVariable("TARAYICI_KAYDI") ?? "/tmp/tarayici-kaydi.txt";
            // A fresh Guid makes the URL unique, so a match in the log can only come from this
            // run.
            string adres = "http://example.com/ders?no=" + Guid.NewGuid().ToString("N");
            Assert.Equal(HttpStatusCode.OK, Api("User/NavigateWebPage/" + Ozel + "?parameter=" + Uri.EscapeDataString(adres)));
            Assert.True(Ortam.Bekle(() => File.Exists(kayit) && File.ReadAllText(kayit).Contains(adres)));
            // Opening a page leaves the screen unlocked. The test locks it again so the next test
            // starts locked.
            Assert.False(UiControl.GetLockStatus());
            UiControl.LockScreen();
        }

        [Fact]
        public void D_SignalR_KomutlarYapilirVeYanitlanir()
        {
            var yanit = Ortam.Yanit(Ortam.KomutGonder("{\"request\":\"GetLockStatus\",\"target\":\"" + Ozel + "\"}"));
            // The reply reports success…
            Assert.True((bool)yanit["requestSuccessful"]);
            // …and the message carries the lock status as text.
            Assert.Equal("True", (string)yanit["message"]);

            Assert.True((bool)Ortam.Yanit(Ortam.KomutGonder("{\"request\":\"UnlockScreen\",\"target\":\"" + Ozel + "\"}"))["requestSuccessful"]);
            Assert.False(UiControl.GetLockStatus());
            // Ortak hedefe giden komut yapılır ama yanıtlanmaz.
            Ortam.KomutGonder("{\"request\":\"LockScreen\"}");
            // Nothing answers a command to the common target, so the test polls the lock state
            // instead.
            Assert.True(Ortam.Bekle(UiControl.GetLockStatus));

            // Başka okulun koduyla gelen komut yok sayılır.
            string baskaOkul = Ortam.KomutGonder("{\"request\":\"UnlockScreen\",\"target\":\"" + Ozel + "\",\"mebCode\":1}");
            // Only 3 seconds, since no reply is expected.
            Assert.Null(Ortam.Yanit(baskaOkul, 3));
            Assert.True(UiControl.GetLockStatus());

            // Yanıtı sunucuya iletilemeyen komut programı kapatmaz.
            Settings.Default["SignalRResponseMethode"] = "Yok";
            // An unknown reply method name means the reply never reaches the server. The finally
            // restores "SendResponse" so later commands are answered.
            try { Assert.Null(Ortam.Yanit(Ortam.KomutGonder("{\"request\":\"GetLockStatus\",\"target\":\"" + Ozel + "\"}"), 3)); }
            finally { Settings.Default["SignalRResponseMethode"] = "SendResponse"; }

            int once = GucKaydi().Length;
            Assert.True((bool)Ortam.Yanit(Ortam.KomutGonder("{\"request\":\"Lock\",\"target\":\"" + Ozel + "\"}"))["requestSuccessful"]);
            // A Lock command sent over SignalR appends a power-log line ending in " Lock".
            Assert.EndsWith(" Lock", GucKaydi().Substring(once).Trim());

            var hatali = Ortam.Yanit(Ortam.KomutGonder("{\"request\":\"NavigateWebPage\",\"target\":\"" + Ozel + "\"}"));
            Assert.False((bool)hatali["requestSuccessful"]);
            // NavigateWebPage without parameters fails with this exact message.
            Assert.Equal("NavigateWebPage parameter cannot be null", (string)hatali["message"]);

            // Page refresh is enabled first…
            Assert.True((bool)Ortam.Yanit(Ortam.KomutGonder("{\"request\":\"LockPageRefreshEnabled\",\"target\":\"" + Ozel + "\",\"parameters\":true}"))["requestSuccessful"]);
            DateTime yenilemeOncesi = DateTime.Now;
            // …and then the refresh is requested.
            Assert.True((bool)Ortam.Yanit(Ortam.KomutGonder("{\"request\":\"LockPageRefresh\",\"target\":\"" + Ozel + "\"}"))["requestSuccessful"]);
            // Yenileme çizelgeyi sunucudan alıp önbelleğe yazar; bitmesi beklenir ki sonraki test önbelleği kendisi yazsın.
            Assert.True(Ortam.Bekle(() => File.GetLastWriteTime(DersSaatiService.OnbellekYoluBelirle()) > yenilemeOncesi));
        }

        [Fact]
        public void E_GeriSayim_DersSonundaGorunurDersYokkenGizlenir()
        {
            // One lesson today, started 30 minutes ago and ending 2 minutes from now. With a
            // 300-second warning window, the end falls inside the window and the countdown shows.
            var simdi = DateTime.Now;
            var zamanlama = new TahtaZamanlama
            {
                DersSaatleri = new List<DersSaati>
                {
                    new DersSaati { Gun = GeriSayimHesaplayici.GunNumarasi(simdi.DayOfWeek), DersSirasi = 1,
                        Baslangic = simdi.AddMinutes(-30).ToString("HH:mm"), Bitis = simdi.AddMinutes(2).ToString("HH:mm") }
                },
                Ayarlar = new TahtaDavranisAyarlari { GeriSayimAktif = true, DersBitisUyariSaniye = 300 }
            };
            string yol = DersSaatiService.OnbellekYoluBelirle();
            // Keeps the current cache so finally can put it back.
            string eski = File.Exists(yol) ? File.ReadAllText(yol) : null;
            File.WriteAllText(yol, JsonConvert.SerializeObject(zamanlama));
            // With the server unreachable, the service loads the schedule just written to the
            // cache.
            Settings.Default.TahtaApiBaseUrl = Ortam.KapaliAdres;
            try
            {
                using (var servis = new DersSaatiService())
                {
                    Assert.True(servis.YenileAsync().Result);
                    Assert.Equal("Teneffüse kalan", _tahta.Oku(() =>
                    {
                        using (var pencere = new FormGeriSayim(servis))
                        {
                            pencere.Guncelle();
                            Assert.True(pencere.Visible);
                            // The end time is cut to whole minutes by "HH:mm". At 10:15:40 the end
                            // reads "10:17", leaving 01:20; at exactly 10:15:00 it leaves 02:00.
                            Assert.Matches(@"^0[1-2]:\d\d$", pencere.lblKalan.Text);
                            string baslik = pencere.lblBaslik.Text;
                            servis.Zamanlama.Ayarlar.GeriSayimAktif = false;
                            pencere.Guncelle();
                            // Turning countdown off hides the window on the next Guncelle.
                            Assert.False(pencere.Visible);
                            // The title is returned out of the UI-thread lambda and asserted on
                            // the test thread.
                            return baslik;
                        }
                    }));
                }

                // Programın kendi geri sayımı, ekran yeniden kilitlenince de kilit ekranının üstünde kalır.
                UiControl.RefreshLockPage().Wait();
                FormGeriSayim geriSayim = null;
                // Waits for the program's own visible countdown window, which is separate from the
                // one built above.
                Assert.True(Ortam.Bekle(() => (geriSayim = _tahta.Oku(() => Application.OpenForms.OfType<FormGeriSayim>().FirstOrDefault(f => f.Visible))) != null));
                // The probe points are near the lock screen's bottom-left corner and just inside
                // the countdown's top-left corner.
                Point koseKilit = _tahta.Oku(() => new Point(4, _tahta.KilitEkrani.Height - 4)), koseSayim = _tahta.Oku(() => geriSayim.Location + new Size(4, 4));
                int zemin = _tahta.KilitEkrani.BackColor.ToArgb();
                UiControl.UnlockScreen();
                // After unlocking, the corner no longer shows the lock screen's background…
                Assert.True(Ortam.Bekle(() => EkranRengi(koseKilit) != zemin));
                UiControl.LockScreen();
                // …and after locking again it shows that background once more.
                Assert.True(Ortam.Bekle(() => EkranRengi(koseKilit) == zemin));
                // The countdown's corner shows the countdown's own background, so the countdown
                // sits above the lock screen.
                Assert.True(Ortam.Bekle(() => EkranRengi(koseSayim) == geriSayim.BackColor.ToArgb(), 5));
            }
            finally
            {
                Settings.Default.TahtaApiBaseUrl = Ortam.SunucuAdresi;
                // When there was no earlier cache, the written schedule stays in place.
                if (eski != null) File.WriteAllText(yol, eski);
                // The refresh reloads the schedule from the server, since the address is restored
                // above.
                UiControl.RefreshLockPage().Wait();
            }
        }

        [Fact]
        public void F_Yoklama_KilitEkranindanPinOgrencilerVeKayit()
        {
            // PINs are keyed by the last byte of a teacher Guid.
            var pinler = new Dictionary<int, string> { { 1, "123456" }, { 2, "234567" }, { 3, "345678" } };
            // Oku needs a return value, so the click returns 0.
            _tahta.Oku(() => { _tahta.KilitEkrani.btnYoklama.PerformClick(); return 0; });
            FormYoklama form = null;
            Assert.True(Ortam.Bekle(() => (form = _tahta.Oku(() => Application.OpenForms.OfType<FormYoklama>().FirstOrDefault())) != null));
            // Waits until the form has picked a lesson.
            Assert.True(Ortam.Bekle(() => _tahta.Oku(() => Alan<YoklamaDersi>(form, "_seciliDers")) != null));

            Action<string> pinGir = pin => _tahta.Oku(() =>
            {
                foreach (char rakam in pin)
                    form.GetType().GetMethod("RakamEkle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { rakam.ToString() });
                Alan<Button>(form, "btnPinOnayla").PerformClick();
                return 0;
            });

            pinGir("000000");
            // A wrong PIN shows the error text in the form's label.
            Assert.True(Ortam.Bekle(() => _tahta.Oku(() => Alan<Label>(form, "lblPinHata").Text) == "PIN hatalı. Yeniden deneyin."));

            var ders = _tahta.Oku(() => Alan<YoklamaDersi>(form, "_seciliDers"));
            // The PIN is chosen by the last byte of the selected lesson's KisiID. A byte outside
            // 1–3 throws KeyNotFoundException.
            pinGir(pinler[ders.KisiID.Value.ToByteArray()[15]]);
            Assert.True(Ortam.Bekle(() => _tahta.Oku(() => Alan<List<YoklamaOgrenci>>(form, "_ogrenciler").Count) == 5));

            var ogrenciler = _tahta.Oku(() => Alan<List<YoklamaOgrenci>>(form, "_ogrenciler"));
            var butonlar = _tahta.Oku(() => Alan<Dictionary<YoklamaOgrenci, List<Button>>>(form, "_durumButonlari"));
            // The student on duty gets no status buttons; the others get three each.
            Assert.Empty(butonlar[ogrenciler.Single(o => o.NobetciMi)]);
            Assert.Equal(3, butonlar[ogrenciler[0]].Count);
            _tahta.Oku(() =>
            {
                Alan<Button>(form, "btnTumuVar").PerformClick();
                // Everyone is marked present, then the second student's second button is pressed.
                // The summary becomes 4 present and 1 absent.
                butonlar[ogrenciler[1]][1].PerformClick();
                return 0;
            });
            Assert.Equal("Toplam 5  ·  Var 4  ·  Yok 1", _tahta.Oku(() => Alan<Label>(form, "lblOzet").Text));

            // Count before saving, so exactly one new attendance record can be detected.
            int once = Ortam.Kayitlar().Count(k => (string)k["tur"] == "yoklama");
            _tahta.Oku(() => { Alan<Button>(form, "btnKaydet").PerformClick(); return 0; });
            // The form disposes itself once the save completes.
            Assert.True(Ortam.Bekle(() => _tahta.Oku(() => form.IsDisposed)));
            var kayit = Ortam.Kayitlar().Where(k => (string)k["tur"] == "yoklama").ToList();
            Assert.Equal(once + 1, kayit.Count);
            // The second button maps to Durum 1 in the record sent to the server.
            Assert.Equal(1, (int)kayit.Last()["icerik"]["yoklama"]["Ogrenciler"][1]["Durum"]);
        }

        [Fact]
        public void Z_Cikis_VedaGonderirVeProgramiKapatir()
        {
            Assert.Equal(HttpStatusCode.OK, Api("User/ExitApplication/" + Ozel));
            // The UI thread must end within 20 seconds. After that, the fixture's Dispose skips
            // its own exit.
            Assert.True(_tahta.UiIsParcacigi.Join(20000));
            // Before closing, the program reported ClientTerminating to the server.
            Assert.NotNull(TahtaOrtami.Kayit("ClientTerminating"));
        }
    }
}
