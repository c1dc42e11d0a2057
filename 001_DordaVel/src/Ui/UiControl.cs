/*
 * Joins every part of the board program. Startup, on its first call, makes sure the board has a
 * GuidPrivate, creates the schedule service, the lock screen and the countdown window, starts the
 * local web API, connects to the school's server over SignalR (again after a pause whenever the
 * connection drops or fails), starts the USB key scan, registers the board and fills the lock
 * page; later calls return the same lock screen. The controllers and SignalRCoreClient call the
 * rest from their own threads, so every change to a window runs on the UI thread.
 */
using DordaVel.Properties;
using DordaVel.Services;
using DordaVel.WebClientEngine;
using DordaVel.WebServerEngine.Core;
using DordaVel.WebServerEngine.Models;
using RenvoVan.Models.InteractiveBoard;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DordaVel.Ui
{
    /// <summary>
    /// Every field is set up by Startup, so the other members expect Startup to have run first.
    /// </summary>
    public static class UiControl
    {
        private const int YenidenBaglanmaBeklemeMs = 5000;
        /// <summary>
        /// 5 × 60 × 1000 = 300000 ms, which is five minutes between automatic lock page refreshes.
        /// </summary>
        private const int KilitSayfasiYenilemeMs = 5 * 60 * 1000;

        private static FormKilitEkrani _kilitEkrani;
        private static FormGeriSayim _geriSayim;
        private static DersSaatiService _dersSaatiService;
        private static SignalRCoreClient _signalR;
        private static UsbAnahtarService _usbAnahtar;
        private static System.Windows.Forms.Timer _yenilemeZamanlayici;
        /// <summary>
        /// These are volatile because controller threads, SignalR callbacks and timers read and
        /// write them.
        /// </summary>
        private static volatile bool _kilitli;
        private static volatile bool _kapaniyor;
        /// <summary>
        /// The field holds 0 or 1 and is changed only with Interlocked, so that only one reconnect
        /// loop runs at a time.
        /// </summary>
        private static int _baglaniyor;

        public static Guid GuidPrivate
        {
            get { return Settings.Default.GuidPrivate; }
        }

        public static Form Startup()
        {
            // A second call builds nothing new and returns the lock screen from the first call.
            if (_kilitEkrani != null)
                return _kilitEkrani;

            // An empty GUID marks the first run. The new id is saved at once, so that signing and
            // attendance calls use the same board id on every start.
            if (Settings.Default.GuidPrivate == Guid.Empty)
            {
                Settings.Default.GuidPrivate = Guid.NewGuid();
                Settings.Default.Save();
            }

            _dersSaatiService = new DersSaatiService();
            _kilitEkrani = new FormKilitEkrani(_dersSaatiService);
            // Diğer iş parçacıklarından Invoke için pencere tutamacı şimdiden oluşturulur.
            IntPtr tutamac = _kilitEkrani.Handle;
            // The windows are created on the thread that calls Startup, and Calistir later sends
            // all window work back to that thread.
            _geriSayim = new FormGeriSayim(_dersSaatiService);
            // The board starts locked, matching the lock screen that Startup returns.
            _kilitli = true;

            // The refresh timer is created stopped. Only SetLockPageRefreshTimerEnabled turns it
            // on.
            _yenilemeZamanlayici = new System.Windows.Forms.Timer { Interval = KilitSayfasiYenilemeMs };
            _yenilemeZamanlayici.Tick += (s, e) => RefreshLockPage();

            try
            {
                // If the local API cannot start, this is only logged, and startup goes on without
                // it.
                WebServer.Start();
            }
            catch (Exception ex)
            {
                TahtaLog.Yaz("WEB", "Yerel API başlatılamadı: " + ex.Message);
            }

            _signalR = new SignalRCoreClient();
            // After a drop the reconnect loop waits 5 s before its first try. The first connection
            // below tries at once.
            _signalR.DisconnectedEvent += (s, e) => Task.Run(() => BaglanAsync(true));
            // Connecting runs off the UI thread, so Startup returns without waiting for the
            // server.
            Task.Run(() => BaglanAsync(false));

            _usbAnahtar = new UsbAnahtarService();
            _usbAnahtar.AnahtarTakildi += UsbAnahtar_AnahtarTakildi;
            _usbAnahtar.Baslat();

            Task.Run(() => TahtayiKaydet());
            // The returned task is not awaited. The lock page fills in once the sync and the
            // schedule load finish.
            RefreshLockPage();

            return _kilitEkrani;
        }

        public static void LockScreen()
        {
            // The flag is set before the window work, so GetLockStatus and KilitDurumunuBildir
            // already see the new state.
            _kilitli = true;
            Calistir(() =>
            {
                _kilitEkrani.Show();
                _kilitEkrani.Activate();
                // Etkinleşen kilit ekranı, görünen geri sayımın üstüne çıkmasın.
                if (_geriSayim.Visible)
                    _geriSayim.BringToFront();
            });
            // The server is told in the background. A failure there is only logged.
            KilitDurumunuBildir();
        }

        public static void UnlockScreen()
        {
            _kilitli = false;
            Calistir(() => _kilitEkrani.Hide());
            KilitDurumunuBildir();
        }

        public static bool GetLockStatus()
        {
            return _kilitli;
        }

        public static void NavigateWebPage(string url)
        {
            // Unlocking comes first, so the browser opens over the desktop and not under the
            // topmost lock screen.
            UnlockScreen();
            // Windows'ta varsayılan tarayıcı açar; Mono'nun kabuk açıcısı URL açamadığından
            // Unix'te PATH'teki xdg-open doğrudan çağrılır.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
            else
                Process.Start(url);
        }

        public static void ExitApplication()
        {
            // The flag is set first, so the disconnect below ends the reconnect loop that
            // DisconnectedEvent starts instead of letting it connect again.
            _kapaniyor = true;
            Task.Run(async () =>
            {
                // Komutu getiren web API ya da SignalR yanıtı önce çağırana ulaşsın.
                await Task.Delay(500);
                await _signalR.Disconnect();
                WebServer.Stop();
                _usbAnahtar.Dispose();
                // Invoke waits until Application.Exit has been queued on the UI thread, and only
                // then is the schedule service disposed.
                Calistir(() =>
                {
                    _yenilemeZamanlayici.Stop();
                    Application.Exit();
                });
                _dersSaatiService.Dispose();
            });
        }

        public static Task RefreshLockPage()
        {
            return Task.Run(async () =>
            {
                // The order matters: board details are synced, then the schedule is reloaded, and
                // only then is the lock screen redrawn on the UI thread.
                await TahtaBilgisiEsitleme.EsitleAsync();
                await _dersSaatiService.YenileAsync();
                Calistir(_kilitEkrani.Yenile);
            });
        }

        public static void SetLockPageRefreshTimerEnabled(bool etkin)
        {
            // The WinForms timer is switched on the UI thread, because callers may run on other
            // threads.
            Calistir(() => _yenilemeZamanlayici.Enabled = etkin);
        }

        private static void Calistir(Action islem)
        {
            // The lock screen's handle was created in Startup, so InvokeRequired answers correctly
            // even before the window is shown. Invoke is synchronous: the caller waits for the
            // action to finish.
            if (_kilitEkrani.InvokeRequired)
                _kilitEkrani.Invoke(islem);
            else
                islem();
        }

        private static void KilitDurumunuBildir()
        {
            // The state is captured now, so a later lock or unlock does not change what this
            // notice sends.
            bool durum = _kilitli;
            Task.Run(async () =>
            {
                try
                {
                    await _signalR.UpdateLockStatus(durum);
                }
                catch (Exception ex)
                {
                    TahtaLog.Yaz("SIGNALR", "Kilit durumu bildirilemedi: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Bağlanana dek bekleyip yeniden dener; aynı anda tek deneme döngüsü çalışır.
        /// </summary>
        private static async Task BaglanAsync(bool once)
        {
            // The flag goes from 0 to 1 only if it is free. A disconnect that fires while a loop
            // is still trying returns here at once.
            if (Interlocked.CompareExchange(ref _baglaniyor, 1, 0) != 0)
                return;
            try
            {
                while (!_kapaniyor)
                {
                    // With once false, the first try happens at once. Every later try waits 5 s
                    // first.
                    if (once)
                        await Task.Delay(YenidenBaglanmaBeklemeMs);
                    once = true;
                    try
                    {
                        await _signalR.ConnectAsync();
                        TahtaLog.Yaz("SIGNALR", "Sunucuya bağlanıldı");
                        // return leaves the loop on the first success, and the finally below frees
                        // the flag.
                        return;
                    }
                    catch (Exception ex)
                    {
                        TahtaLog.Yaz("SIGNALR", "Bağlanılamadı: " + ex.Message);
                    }
                }
            }
            finally
            {
                // The flag is freed so that a later disconnect can start a new loop.
                Interlocked.Exchange(ref _baglaniyor, 0);
            }
        }

        private static void TahtayiKaydet()
        {
            try
            {
                var istemci = new WebClientControl();
                // If the server does not answer the health check, registration is only logged and
                // is not retried here.
                if (!istemci.HealthCheckServer())
                {
                    TahtaLog.Yaz("KAYIT", "Sunucu yanıt vermiyor, tahta kaydedilemedi");
                    return;
                }
                var ayarlar = new BoardSetting();
                ayarlar.LoadSettings();
                // Whatever RegisterBoard returns is written to the log as it is.
                TahtaLog.Yaz("KAYIT", "Tahta kaydedildi: " + istemci.RegisterBoard(ayarlar));
            }
            catch (Exception ex)
            {
                TahtaLog.Yaz("KAYIT", "Tahta kaydedilemedi: " + ex.Message);
            }
        }

        private static void UsbAnahtar_AnahtarTakildi(object sender, UsbAnahtarSonucu sonuc)
        {
            // A valid key unlocks the board. An invalid one leaves it locked and shows the key's
            // error text in the lock screen's message line.
            if (sonuc.Gecerli)
            {
                TahtaLog.Yaz("USB", "Geçerli anahtar (" + sonuc.Anahtar.Sahibi + "), kilit açılıyor");
                UnlockScreen();
            }
            else
            {
                // Calistir sends the message to the UI thread, whichever thread the USB scan
                // raised the event on.
                Calistir(() => _kilitEkrani.MesajGoster(sonuc.Hata));
            }
        }
    }
}
