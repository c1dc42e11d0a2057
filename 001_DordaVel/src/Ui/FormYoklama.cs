/*
 * Runs a borderless, always-on-top attendance window made of three panels: a PIN step, a
 * lesson/teacher selection step and a student list step, with only one visible at a time. Once
 * shown, it finds the current lesson through YoklamaService from the board's school code, branch
 * and bell schedule, and opens the selection panel when no valid lesson comes back. A six-digit
 * PIN is checked against the selected lesson's teacher, and the session that comes back is
 * required to load the status types and students, mark them and save. Shared state lives in fields
 * (_seciliDers, _oturum, _ogrenciler, _durumButonlari), and every user action restarts an
 * inactivity timer that closes the form.
 */
using DordaVel.Models;
using DordaVel.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DordaVel.Ui
{
    /// <summary>
    /// PIN ile açılan sınıf yoklaması ekranı.
    ///
    /// Akış:
    ///   1) Açılırken şube ve zil saatine göre bulunulan ders getirilir ve ekranda gösterilir.
    ///      Bulunamazsa ders / öğretmen seçim ekranı açılır.
    ///   2) Seçili öğretmenin PIN'i doğrulanır ve yoklama oturumu açılır.
    ///   3) Sınıfın öğrencileri listelenir; nöbetçi ya da gün bazlı devamsızlık kaydı olan
    ///      öğrenciler kilitli gösterilir ve nedeni yazılır.
    ///   4) Öğretmen durumları işaretler; "Tümü Var" kilitli olmayan herkesi Var yapar.
    ///   5) "Kaydet" ile yoklama kaydedilir, başarılıysa ekran kapanır.
    ///
    /// Tüm API çağrıları <see cref="YoklamaService"/> üzerinden yapılır; bu formda HTTP yoktur.
    /// </summary>
    public class FormYoklama : Form
    {
        /// <summary>
        /// Created and owned by this form and disposed in OnFormClosed. Its SonHata text is shown
        /// whenever a call returns nothing usable.
        /// </summary>
        private readonly YoklamaService _yoklamaService;
        /// <summary>
        /// Supplied by the caller and only read here, for the bell schedule (Zamanlama), the
        /// current time (Simdi) and the current or next lesson. This form never disposes it.
        /// </summary>
        private readonly DersSaatiService _dersSaatiService;

        /// <summary>
        /// Students of the selected class and lesson hour, replaced on every load. The summary,
        /// "Tümü Var" and saving read it, and the status buttons change each student's
        /// SecilenDurum.
        /// </summary>
        private List<YoklamaOgrenci> _ogrenciler = new List<YoklamaOgrenci>();
        /// <summary>
        /// Status types the teacher may pick, already filtered by SecilebilirDurumlar. It must be
        /// filled before rows are drawn, because each row builds one button per entry, in this
        /// order.
        /// </summary>
        private List<DevamsizlikDurumu> _durumTipleri = new List<DevamsizlikDurumu>();
        /// <summary>
        /// Digits typed so far, never more than six. It is cleared after a successful PIN check and
        /// by BasaDon.
        /// </summary>
        private string _pin = string.Empty;
        /// <summary>
        /// Null until the PIN is verified. It decides whether leaving the selection panel returns
        /// to the list or to the PIN step, and loading and saving do nothing without it.
        /// </summary>
        private YoklamaOturumu _oturum;
        /// <summary>
        /// The last lesson-context response. A valid Onerilen lesson is applied at once, and
        /// Secenekler fills the selection panel; the field stays set even when Onerilen is
        /// unusable.
        /// </summary>
        private DersBaglamiYaniti _dersBaglami;
        /// <summary>
        /// The lesson being recorded: its KisiID is the teacher the PIN is checked against, its
        /// SinifID picks the students and its DersSirasi gives the lesson hour.
        /// </summary>
        private YoklamaDersi _seciliDers;
        /// <summary>
        /// Maps each drawn student to the buttons in its row, in the same order as _durumTipleri; a
        /// locked student maps to an empty list. It is rebuilt on every redraw and emptied by
        /// BasaDon.
        /// </summary>
        private readonly Dictionary<YoklamaOgrenci, List<Button>> _durumButonlari
            = new Dictionary<YoklamaOgrenci, List<Button>>();

        // Nöbetçi durumunun sırası; bu durum yoklamada elle seçilemez (bkz. SecilebilirDurumlar).
        private const int NobetciSirasi = 3;

        /// <summary>
        /// Student row height before scaling; Px turns 62 into 71 at the largest scale of 1.15 (62
        /// × 1.15 = 71.3).
        /// </summary>
        private const int SatirYuksekligi = 62;
        /// <summary>
        /// The screen height the layout was sized for; the scale factor is the real screen height
        /// divided by this.
        /// </summary>
        private const int TasarimYuksekligi = 768;

        /// <summary>
        /// Writes one line to TahtaLog under the "YOKLAMA" tag.
        /// </summary>
        private static void Log(string mesaj)
        {
            TahtaLog.Yaz("YOKLAMA", mesaj);
        }

        public FormYoklama(DersSaatiService dersSaatiService)
        {
            // Must run first, because the calls below use controls it creates, such as
            // pnlTusTakimi, the header labels and tmrZamanAsimi.
            InitializeComponent();

            _dersSaatiService = dersSaatiService;
            _yoklamaService = new YoklamaService();

            TusTakiminiKur();
            PencereTasimayiKur();
            // ZamanAsimiBaslat reads the timeout from _dersSaatiService, so the service has to be
            // assigned above.
            ZamanAsimiBaslat();

            // No lesson is selected yet, so this leaves the confirm button disabled and the error
            // label hidden.
            PinGosterimiGuncelle();

            // The lesson lookup starts only after the window is first shown, so the form is
            // already on screen with its placeholder text while the request runs.
            Shown += async (s, e) => await DersBaglaminiYukleAsync();
        }

        #region Boyutlandırma ve yazı yardımcıları

        /// <summary>
        /// One scale factor for the whole process, computed once from the primary screen; every
        /// size and font goes through it via Px and Yazi.
        /// </summary>
        private static readonly float Olcek = OlcekHesapla();

        private static readonly Color Mavi = Color.FromArgb(0x25, 0x63, 0xEB);
        private static readonly Color MaviKoyu = Color.FromArgb(0x1D, 0x4E, 0xD8);
        private static readonly Color AcikMavi = Color.FromArgb(0xBF, 0xDB, 0xFE);
        private static readonly Color Zemin = Color.FromArgb(0xF8, 0xFA, 0xFC);
        private static readonly Color KoyuYazi = Color.FromArgb(0x0F, 0x17, 0x2A);
        private static readonly Color GriYazi = Color.FromArgb(0x64, 0x74, 0x8B);
        private static readonly Color GriButonYazi = Color.FromArgb(0x33, 0x41, 0x55);
        private static readonly Color Kirmizi = Color.FromArgb(0xDC, 0x26, 0x26);
        private static readonly Color Cizgi = Color.FromArgb(0xE2, 0xE8, 0xF0);

        /// <summary>
        /// Indexed by a status's Sira value (0 Var, 1 Yok, 2 Geç, 3 Nöbetçi), the same numbers that
        /// OzetiGuncelle counts.
        /// </summary>
        private static readonly Color[] DurumRenkleri =
        {
            Color.FromArgb(0x16, 0xA3, 0x4A), // Var
            Color.FromArgb(0xDC, 0x26, 0x26), // Yok
            Color.FromArgb(0xEA, 0x58, 0x0C), // Geç
            Color.FromArgb(0x7C, 0x3A, 0xED)  // Nöbetçi
        };

        // Kilitli öğrenci satırları ve seçili olmayan durum butonları için renkler.
        private static readonly Color PasifArkaPlan = Color.FromArgb(0xF3, 0xF4, 0xF6);
        /// <summary>
        /// Also used for student numbers and for the text of unselected status buttons.
        /// </summary>
        private static readonly Color PasifYazi = Color.FromArgb(0x6B, 0x72, 0x80);
        private static readonly Color KilitliSatirZemini = Color.FromArgb(0xFC, 0xFC, 0xFD);

        private static float OlcekHesapla()
        {
            try
            {
                // Examples: a 1080-pixel-high screen gives 1080 / 768 = 1.406, capped to 1.15; an
                // 800-pixel screen gives about 1.04; anything under 768 stays at 1. Layouts
                // therefore only grow, by at most 15%.
                float oran = Screen.PrimaryScreen.Bounds.Height / (float)TasarimYuksekligi;
                if (oran < 1f) return 1f;
                return oran > 1.15f ? 1.15f : oran;
            }
            catch
            {
                // If the screen cannot be queried, every size keeps its design value.
                return 1f;
            }
        }

        /// <summary>
        /// Scales a design value and rounds to the nearest pixel; Px(84) at scale 1.15 is 96.6,
        /// which rounds to 97.
        /// </summary>
        private static int Px(int taban) => (int)Math.Round(taban * Olcek);

        /// <summary>
        /// Each call creates a new Font object, sized by the same scale factor.
        /// </summary>
        private static Font Yazi(float punto, FontStyle stil) => new Font("Segoe UI", punto * Olcek, stil);

        private static Font Yazi(float punto) => Yazi(punto, FontStyle.Regular);

        private static Size PencereBoyutu()
        {
            // Starts from 920 × 760 scaled, then limits each side to 92% of the working area. On a
            // 1366 × 728 working area at scale 1 the result is 920 × 669.
            int genislik = Px(920);
            int yukseklik = Px(760);
            try
            {
                Rectangle alan = Screen.PrimaryScreen.WorkingArea;
                genislik = Math.Min(genislik, (int)(alan.Width * 0.92));
                yukseklik = Math.Min(yukseklik, (int)(alan.Height * 0.92));
            }
            catch { }
            return new Size(genislik, yukseklik);
        }

        #endregion

        #region Pencere taşıma

        /// <summary>
        /// Çerçevesiz ekran; başlık alanı ve üst çubuk sürüklenebilir.
        /// </summary>
        private void PencereTasimayiKur()
        {
            // These two locals are captured by the three handlers below and shared by all five
            // header controls, so a press-move-release sequence works whichever of them it starts
            // on.
            Size fark = Size.Empty;
            bool tasiniyor = false;

            MouseEventHandler bas = (s, e) =>
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                tasiniyor = true;
                // The offset is taken from Cursor.Position in screen coordinates rather than from
                // e.Location, which would be relative to whichever child control was pressed. The
                // window then keeps the same distance to the cursor.
                fark = new Size(Cursor.Position.X - Location.X, Cursor.Position.Y - Location.Y);
            };

            MouseEventHandler hareket = (s, e) =>
            {
                if (!tasiniyor)
                {
                    return;
                }
                // Example: a press with the cursor at (500, 300) and the window at (400, 250)
                // stores the offset (100, 50); a cursor at (520, 310) then puts the window at
                // (420, 260).
                Location = new Point(Cursor.Position.X - fark.Width, Cursor.Position.Y - fark.Height);
            };

            MouseEventHandler bitir = (s, e) => tasiniyor = false;

            // Only the header area drags the window, since the form has no border or title bar of
            // its own (FormBorderStyle.None).
            foreach (Control kontrol in new Control[] { pnlUst, tblUst, tblUstBaslik, lblBaslik, lblUstBilgi })
            {
                kontrol.MouseDown += bas;
                kontrol.MouseMove += hareket;
                kontrol.MouseUp += bitir;
                kontrol.Cursor = Cursors.SizeAll;
            }
        }

        #endregion

        #region PIN tuş takımı

        private void TusTakiminiKur()
        {
            // Twelve labels for a 3 × 4 grid: the digits, then C (clear all) and ⌫ (delete last
            // digit) on either side of 0.
            string[] tuslar = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "C", "0", "⌫" };

            // Cleared so the grid holds only the buttons created here.
            pnlTusTakimi.Controls.Clear();

            for (int i = 0; i < tuslar.Length; i++)
            {
                string etiket = tuslar[i];
                // C and ⌫ get their own colors to set them apart from the digit keys.
                bool yardimci = etiket == "C" || etiket == "⌫";

                YuvarlakButon tus = new YuvarlakButon
                {
                    Text = etiket,
                    Width = Px(84),
                    Height = Px(60),
                    Margin = new Padding(Px(5)),
                    Font = Yazi(16f, FontStyle.Bold),
                    Yaricap = Px(12),
                    BackColor = yardimci ? Color.FromArgb(0xF1, 0xF5, 0xF9) : Color.White,
                    ForeColor = yardimci ? GriYazi : KoyuYazi,
                    KenarRengi = Cizgi
                };

                tus.Click += (s, e) =>
                {
                    if (etiket == "C")
                    {
                        PinTemizle();
                    }
                    else if (etiket == "⌫")
                    {
                        RakamSil();
                    }
                    else
                    {
                        RakamEkle(etiket);
                    }
                };

                // Index to cell is column i % 3 and row i / 3, so "0" at index 10 lands in column
                // 1, row 3, between C and ⌫.
                pnlTusTakimi.Controls.Add(tus, i % 3, i / 3);
            }
        }

        #endregion

        #region Zaman aşımı ve servis bilgileri

        /// <summary>
        /// Yoklama ekranı, en son yapılan işlemden bu süre sonra kapatılır. Süre ders
        /// saati tablosundaki "Yoklama zaman aşımı" ayarından (dakika) okunur; tablo
        /// yoksa varsayılan 15 dakikadır. Süre her tuşa/düğmeye basıldığında sıfırlanır.
        /// </summary>
        private void ZamanAsimiBaslat()
        {
            // Used when no bell schedule is loaded; 15 minutes gives an interval of 900000 ms.
            int dakika = 15;
            if (_dersSaatiService.Zamanlama != null)
            {
                dakika = _dersSaatiService.Zamanlama.Ayarlar.YoklamaZamanAsimiDakika;
            }

            if (dakika <= 0)
            {
                // Ayarlardan kapatılmış: ekran işlem yapılmadan da kapanmaz.
                tmrZamanAsimi.Enabled = false;
                return;
            }

            // Minutes to milliseconds; 20 minutes gives 1200000.
            tmrZamanAsimi.Interval = dakika * 60 * 1000;
            tmrZamanAsimi.Enabled = true;
        }

        /// <summary>
        /// Kullanıcı bir işlem yaptı; aşım sayacı baştan sayılır.
        /// </summary>
        private void ZamanAsimiSifirla()
        {
            // A disabled timer is left off, so a reset never switches on a timeout that the
            // settings turned off.
            if (!tmrZamanAsimi.Enabled)
            {
                return;
            }
            // Stop followed by Start restarts the full interval from now.
            tmrZamanAsimi.Stop();
            tmrZamanAsimi.Start();
        }

        /// <summary>
        /// Fires only when a whole interval passes with no reset.
        /// </summary>
        private void tmrZamanAsimi_Tick(object sender, EventArgs e)
        {
            Log("İşlem yapılmadı, ekran kapatılıyor");
            Close();
        }

        /// <summary>
        /// MEB kodu — önce son zil zamanlamasındaki, yoksa ayarlardaki.
        /// </summary>
        private long MebKodu()
        {
            // A schedule code of zero or less counts as missing, and the stored setting is used
            // instead. If the result is still zero or less, both loading and the PIN check stop
            // with an error.
            if (_dersSaatiService.Zamanlama != null && _dersSaatiService.Zamanlama.MebKodu > 0)
            {
                return _dersSaatiService.Zamanlama.MebKodu;
            }
            return Properties.Settings.Default.MebCode;
        }

        /// <summary>
        /// Board identifier sent with every service call, taken from the stored GuidPrivate
        /// setting.
        /// </summary>
        private string TahtaId() => Properties.Settings.Default.GuidPrivate.ToString();

        /// <summary>
        /// Tahtanın şubesi: önce zil zamanlamasındaki, yoksa ayarlardaki.
        /// </summary>
        private string SubeKodu()
        {
            string subeAdi = _dersSaatiService.Zamanlama != null
                ? _dersSaatiService.Zamanlama.SubeAdi
                : null;
            // A blank or whitespace-only branch name in the schedule falls through to the stored
            // Branch setting. Both are trimmed, and a missing setting gives an empty string, which
            // DersBaglaminiYukleAsync treats as no branch.
            if (!string.IsNullOrWhiteSpace(subeAdi))
            {
                return subeAdi.Trim();
            }
            return (Properties.Settings.Default.Branch ?? string.Empty).Trim();
        }

        #endregion

        #region Ders belirleme

        /// <summary>
        /// Bulunulan dersi şube ve ders saatine göre programdan getirir.
        /// Bulunamazsa (ders yoksa / şube tanımsızsa) seçim ekranını açar.
        /// </summary>
        private async Task DersBaglaminiYukleAsync()
        {
            long mebKodu = MebKodu();
            string sube = SubeKodu();

            // Without a school code nothing can be looked up: the error is shown on the PIN step
            // and no selection panel is opened.
            if (mebKodu <= 0)
            {
                DersBilgisiYaz("Okul bilgisi eksik", "Tahtanın MEB kodu tanımlı değil");
                HataGoster("Tahtanın okul bilgisi eksik. Yöneticinize başvurun.");
                return;
            }

            // With no branch there is no timetable lookup, and the teacher list, which needs only
            // the school code, is offered instead.
            if (string.IsNullOrWhiteSpace(sube))
            {
                DersBilgisiYaz("Şube tanımsız", "Ders programından öğretmen bulunamadı");
                await SecimEkraniniAcAsync("Tahtaya şube tanımlanmamış. Dersi veren öğretmeni seçin.");
                return;
            }

            DersSaati zilDersi = _dersSaatiService.SuAnkiVeyaYaklasanDers();
            // Lesson hour 1 is assumed when there is no current or upcoming bell lesson.
            int dersSirasi = zilDersi != null ? zilDersi.DersSirasi : 1;
            // The day number comes from the schedule service's Simdi rather than from the machine
            // clock.
            int gun = GeriSayimHesaplayici.GunNumarasi(_dersSaatiService.Simdi.DayOfWeek);

            DersBilgisiYaz(sube + " · " + dersSirasi + ". ders", "Ders bilgisi alınıyor...");

            // The response is kept in _dersBaglami even when it is unusable, so its Secenekler can
            // still be offered in the selection panel.
            _dersBaglami = await _yoklamaService.DersBaglamiGetirAsync(mebKodu, sube, gun, dersSirasi, TahtaId());

            // A null response, a missing suggestion and a suggestion not marked GecerliDers all
            // lead to the selection panel.
            if (_dersBaglami == null || _dersBaglami.Onerilen == null || !_dersBaglami.Onerilen.GecerliDers)
            {
                DersBilgisiYaz(sube + " · " + dersSirasi + ". ders", "Programda ders bulunamadı");
                await SecimEkraniniAcAsync(
                    "Bu saatte şubeniz için ders programında kayıt yok. Dersi veren öğretmeni seçin.");
                return;
            }

            DersiUygula(_dersBaglami.Onerilen);
        }

        /// <summary>
        /// Seçili dersi uygular ve formda gösterir.
        /// </summary>
        private void DersiUygula(YoklamaDersi ders)
        {
            // Set first, because SeciliDersSirasi, called next, reads the lesson hour from it.
            _seciliDers = ders;

            // A missing class code falls back to the board's branch, a missing lesson name to
            // "Ders" and a missing teacher name to "Öğretmen".
            string sinif = string.IsNullOrWhiteSpace(ders.SinifKodu) ? SubeKodu() : ders.SinifKodu;
            string dersAdi = string.IsNullOrWhiteSpace(ders.DersAdi) ? "Ders" : ders.DersAdi;
            int dersSirasi = SeciliDersSirasi();

            DersBilgisiYaz(sinif + " · " + dersSirasi + ". ders · " + dersAdi,
                string.IsNullOrWhiteSpace(ders.AdSoyad) ? "Öğretmen" : ders.AdSoyad);

            lblUstBilgi.Text = sinif + " · " + dersSirasi + ". ders — PIN ile onaylayın";

            // Hides the selection panel; the PinGosterimiGuncelle call after it enables the
            // confirm button if six digits were already typed and the lesson has a teacher.
            SecimEkraniniKapat();
            PinGosterimiGuncelle();
        }

        private void DersBilgisiYaz(string ders, string ogretmen)
        {
            lblDersBilgisi.Text = ders;
            lblOgretmenBilgisi.Text = ogretmen;
        }

        private async void btnOgretmenDegistir_Click(object sender, EventArgs e)
        {
            // Opens the selection panel with no explanation text.
            await SecimEkraniniAcAsync(null);
        }

        #endregion

        #region Öğretmen / ders seçimi

        private void btnSecimVazgec_Click(object sender, EventArgs e)
        {
            // Returns to the list if a session exists, otherwise to the PIN step.
            SecimEkraniniKapat();
        }

        private async Task SecimEkraniniAcAsync(string aciklama)
        {
            // Opening the panel counts as activity.
            ZamanAsimiSifirla();

            pnlPinAdimi.Visible = false;
            pnlListeAdimi.Visible = false;
            pnlSecimAdimi.Visible = true;
            pnlSecimAdimi.BringToFront();

            lblSecimAciklama.Text = aciklama ?? string.Empty;

            pnlSecimListesi.SuspendLayout();
            try
            {
                // Old rows are disposed explicitly, because Controls.Clear only removes them.
                foreach (Control eski in pnlSecimListesi.Controls.Cast<Control>().ToList())
                {
                    eski.Dispose();
                }
                pnlSecimListesi.Controls.Clear();

                List<Control> satirlar = new List<Control>();

                // Önce programdaki geçerli ders seçenekleri listelenir.
                List<YoklamaDersi> secenekler = _dersBaglami != null && _dersBaglami.Secenekler != null
                    ? _dersBaglami.Secenekler.Where(s => s.GecerliDers).ToList()
                    : new List<YoklamaDersi>();

                // Only options marked GecerliDers are offered, and each row applies the option
                // object itself, with its class, lesson and teacher. With no options, only
                // teachers are listed and the heading changes to match.
                if (secenekler.Count > 0)
                {
                    lblSecimBaslik.Text = "Dersi seçin";
                    foreach (YoklamaDersi s in secenekler)
                    {
                        satirlar.Add(SecimSatiri(
                            s.GosterimAdi,
                            s.AdSoyad ?? string.Empty,
                            () => DersiUygula(s)));
                    }
                    satirlar.Add(AyiriciMetin("veya okuldaki bir öğretmeni seçin"));
                }
                else
                {
                    lblSecimBaslik.Text = "Dersi veren öğretmeni seçin";
                }

                // The teacher list is requested each time the panel opens, while layout is
                // suspended; the finally block resumes layout even if this await throws.
                OgretmenListesiYaniti liste = await _yoklamaService.OgretmenListesiGetirAsync(MebKodu(), TahtaId());

                if (liste != null && liste.Ogretmenler != null && liste.Ogretmenler.Count > 0)
                {
                    foreach (YoklamaOgretmen ogretmen in liste.Ogretmenler)
                    {
                        // Teachers without an id are skipped, since the PIN check is made against
                        // that id.
                        if (ogretmen.KisiID == null || ogretmen.KisiID == Guid.Empty)
                        {
                            continue;
                        }

                        satirlar.Add(SecimSatiri(
                            ogretmen.AdSoyad ?? "-",
                            ogretmen.Brans ?? string.Empty,
                            () => OgretmeniUygula(ogretmen)));
                    }
                }
                else
                {
                    // For an empty or failed list, the service's last error or a default message
                    // is shown as a plain text row.
                    satirlar.Add(AyiriciMetin(_yoklamaService.SonHata ?? "Öğretmen listesi alınamadı."));
                }

                // Dock=Top ile son eklenen en üstte durur — sırayı korumak için ters ekle.
                satirlar.Reverse();
                foreach (Control satir in satirlar)
                {
                    pnlSecimListesi.Controls.Add(satir);
                }
            }
            finally
            {
                pnlSecimListesi.ResumeLayout();
            }
        }

        /// <summary>
        /// Seçilen öğretmenle yeni bir ders kurar: sınıf ve ders bilgileri önerilen dersten,
        /// o yoksa şubeden alınır; ders saati önerilen dersten, o yoksa zil saatinden gelir.
        /// </summary>
        private void OgretmeniUygula(YoklamaOgretmen ogretmen)
        {
            DersBaglamiYaniti d = _dersBaglami;
            DersSaati zilDersi = _dersSaatiService.SuAnkiVeyaYaklasanDers();
            // Class, lesson ids and lesson name are taken from the suggested lesson even though
            // the teacher differs. Without a suggestion SinifID stays null, and after the PIN
            // OgrencileriYukleAsync shows its class-not-resolved message. A null DersSirasi is
            // resolved later by SeciliDersSirasi.
            _seciliDers = new YoklamaDersi
            {
                SinifID = d?.Onerilen?.SinifID,
                SinifKodu = !string.IsNullOrWhiteSpace(d?.Onerilen?.SinifKodu)
                    ? d.Onerilen.SinifKodu
                    : SubeKodu(),
                SinifDersID = d?.Onerilen?.SinifDersID,
                DersID = d?.Onerilen?.DersID,
                DersAdi = d?.Onerilen?.DersAdi,
                DersSirasi = d?.Onerilen?.DersSirasi ?? zilDersi?.DersSirasi,
                KisiID = ogretmen.KisiID,
                AdSoyad = ogretmen.AdSoyad
            };

            DersiUygula(_seciliDers);
        }

        private void SecimEkraniniKapat()
        {
            pnlSecimAdimi.Visible = false;
            // The existence of a session, not the PIN text, decides which step is shown.
            bool pinVarMi = _oturum != null;
            pnlListeAdimi.Visible = pinVarMi;
            pnlPinAdimi.Visible = !pinVarMi;

            if (pinVarMi)
            {
                pnlListeAdimi.BringToFront();
            }
            else
            {
                pnlPinAdimi.BringToFront();
            }
        }

        private Panel SecimSatiri(string baslik, string altBaslik, Action secildi)
        {
            // One full-width clickable row with a bold title and an optional smaller subtitle;
            // secildi runs on a click anywhere in it.
            YuvarlakPanel satir = new YuvarlakPanel
            {
                Dock = DockStyle.Top,
                Height = Px(58),
                BackColor = Color.White,
                KenarRengi = Cizgi,
                Yaricap = Px(10),
                Padding = new Padding(Px(16), Px(8), Px(16), Px(8)),
                Margin = new Padding(0, 0, 0, Px(8)),
                Cursor = Cursors.Hand
            };

            TableLayoutPanel icerik = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Margin = new Padding(0),
                BackColor = Color.White
            };
            icerik.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // The title row takes the remaining height and the subtitle row fits its text, so with
            // no subtitle the title fills the whole row.
            icerik.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            icerik.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Label lblBaslik = new Label
            {
                Text = baslik,
                Font = Yazi(11f, FontStyle.Bold),
                ForeColor = KoyuYazi,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
                AutoSize = false,
                Margin = new Padding(0)
            };
            icerik.Controls.Add(lblBaslik, 0, 0);

            // A blank subtitle adds no label.
            if (!string.IsNullOrWhiteSpace(altBaslik))
            {
                Label lblAlt = new Label
                {
                    Text = altBaslik,
                    Font = Yazi(8.5f),
                    ForeColor = GriYazi,
                    Dock = DockStyle.Fill,
                    AutoSize = true,
                    AutoEllipsis = true,
                    Margin = new Padding(0, 0, 0, Px(2))
                };
                icerik.Controls.Add(lblAlt, 0, 1);
            }

            satir.Controls.Add(icerik);

            // Each selection counts as activity before the action runs.
            EventHandler tikla = (s, e) =>
            {
                ZamanAsimiSifirla();
                secildi();
            };
            satir.Click += tikla;
            // Must come after the content is added, so that the labels covering the row also
            // forward their clicks.
            TiklamaYay(satir, tikla);

            return satir;
        }

        /// <summary>
        /// Wires the handler to every descendant recursively, because child controls that fill the
        /// row receive the clicks instead of the row itself.
        /// </summary>
        private static void TiklamaYay(Control kok, EventHandler tikla)
        {
            foreach (Control alt in kok.Controls)
            {
                alt.Click += tikla;
                alt.Cursor = Cursors.Hand;
                TiklamaYay(alt, tikla);
            }
        }

        /// <summary>
        /// A plain centered text row used as a divider or error line. Its height and font do not go
        /// through Px or Yazi, so it stays the same size on every screen.
        /// </summary>
        private Label AyiriciMetin(string metin)
        {
            return new Label
            {
                Text = metin,
                Dock = DockStyle.Top,
                Height = 36,
                Font = new Font("Segoe UI", 9f),
                ForeColor = PasifYazi,
                TextAlign = ContentAlignment.MiddleCenter
            };
        }

        #endregion

        #region PIN işlemleri

        private void RakamEkle(string rakam)
        {
            ZamanAsimiSifirla();

            // Digits past the sixth are ignored, although the key press still resets the timer.
            if (_pin.Length >= 6)
            {
                return;
            }
            _pin += rakam;
            PinGosterimiGuncelle();
        }

        private void RakamSil()
        {
            ZamanAsimiSifirla();

            // Nothing to delete when the PIN is empty.
            if (_pin.Length == 0)
            {
                return;
            }
            _pin = _pin.Substring(0, _pin.Length - 1);
            PinGosterimiGuncelle();
        }

        private void PinTemizle()
        {
            ZamanAsimiSifirla();

            _pin = string.Empty;
            PinGosterimiGuncelle();
        }

        private void PinGosterimiGuncelle()
        {
            // Shows one filled dot per digit. The confirm button is enabled only for exactly six
            // digits with a teacher selected, and every call also hides the error label.
            pinGostergesi.Dolu = _pin.Length;
            btnPinOnayla.Enabled = _pin.Length == 6 && _seciliDers != null
                && _seciliDers.KisiID != null;
            HataGoster(null);
        }

        private void HataGoster(string mesaj)
        {
            // Null or empty text hides the label; any other text shows it.
            lblPinHata.Text = mesaj ?? string.Empty;
            lblPinHata.Visible = !string.IsNullOrEmpty(mesaj);
        }

        private async void btnPinOnayla_Click(object sender, EventArgs e)
        {
            // The event handler is async void so it can await; the whole flow is in
            // PinOnaylaAsync.
            await PinOnaylaAsync();
        }

        private async Task PinOnaylaAsync()
        {
            // These checks still apply when the method is reached from the Enter key rather than
            // from the button.
            if (_pin.Length != 6)
            {
                return;
            }

            if (_seciliDers == null || _seciliDers.KisiID == null || _seciliDers.KisiID == Guid.Empty)
            {
                HataGoster("Önce dersi veren öğretmeni seçin.");
                return;
            }

            ZamanAsimiSifirla();

            long mebKodu = MebKodu();
            if (mebKodu <= 0)
            {
                HataGoster("Tahtanın okul bilgisi eksik. Yöneticinize başvurun.");
                return;
            }

            // The keypad and confirm button stay disabled while the check runs, so the PIN cannot
            // change or be sent twice.
            PinYukleniyor(true);

            // KisiID was checked for null and empty above, so this cast cannot fail.
            YoklamaOturumu oturum = await _yoklamaService.PinDogrulaAsync(_pin, mebKodu, (Guid)_seciliDers.KisiID, TahtaId());

            PinYukleniyor(false);

            if (oturum == null)
            {
                // PinTemizle hata etiketini gizlediği için mesaj ondan sonra gösterilir.
                PinTemizle();
                HataGoster(_yoklamaService.SonHata ?? "PIN doğrulanamadı.");
                return;
            }

            // The verified session moves the form to the list step, and the typed PIN is dropped.
            _oturum = oturum;
            _pin = string.Empty;

            lblUstBilgi.Text = string.IsNullOrWhiteSpace(oturum.AdSoyad)
                ? "Yoklama alınıyor"
                : oturum.AdSoyad + " — yoklama alınıyor";

            pnlPinAdimi.Visible = false;
            pnlListeAdimi.Visible = true;
            pnlListeAdimi.BringToFront();

            DersBasligiYaz();

            // Status types must load before the students, because drawing a row builds one button
            // per type. Nöbetçi is removed here, so it can never be chosen by hand.
            _durumTipleri = SecilebilirDurumlar(await _yoklamaService.DurumTipleriGetirAsync(_oturum));

            await OgrencileriYukleAsync();
        }

        private void PinYukleniyor(bool yukleniyor)
        {
            prgPin.Visible = yukleniyor;
            // Uses the same rule as PinGosterimiGuncelle, so after the check the button is on only
            // if six digits remain and a teacher is selected.
            btnPinOnayla.Enabled = !yukleniyor && _pin.Length == 6 && _seciliDers != null
                && _seciliDers.KisiID != null;
            pnlTusTakimi.Enabled = !yukleniyor;
        }

        #endregion

        #region Ders / öğrenci

        private void DersBasligiYaz()
        {
            string sinif = _seciliDers != null && !string.IsNullOrWhiteSpace(_seciliDers.SinifKodu)
                ? _seciliDers.SinifKodu : SubeKodu();
            string dersAdi = _seciliDers != null && !string.IsNullOrWhiteSpace(_seciliDers.DersAdi)
                ? _seciliDers.DersAdi : "Ders";

            // Example: class 9-A, hour 3 and lesson Fizik give "9-A · 3. ders · Fizik".
            lblListeDers.Text = sinif + " · " + SeciliDersSirasi() + ". ders · " + dersAdi;

            // The verified session's name is preferred over the selected lesson's teacher name.
            lblListeOgretmen.Text = _oturum != null && !string.IsNullOrWhiteSpace(_oturum.AdSoyad)
                ? _oturum.AdSoyad
                : (_seciliDers == null ? string.Empty : _seciliDers.AdSoyad ?? string.Empty);
        }

        /// <summary>
        /// Öğrencilerin getirileceği ve kaydedileceği ders saati: seçili dersinki;
        /// seçimde yoksa şu andaki zil dersi, o da yoksa 1.
        /// </summary>
        private int SeciliDersSirasi()
        {
            // Example: a selected lesson with DersSirasi 4 returns 4 without looking at the bell
            // schedule.
            if (_seciliDers != null && _seciliDers.DersSirasi != null)
            {
                return (int)_seciliDers.DersSirasi;
            }

            DersSaati zilDersi = _dersSaatiService.SuAnkiVeyaYaklasanDers();
            return zilDersi != null ? zilDersi.DersSirasi : 1;
        }

        private async void btnYenile_Click(object sender, EventArgs e)
        {
            // Replaces _ogrenciler with what the service returns and rebuilds the rows from it.
            await OgrencileriYukleAsync();
        }

        private async Task OgrencileriYukleAsync()
        {
            // Before the PIN check there is no session, so nothing is loaded.
            if (_oturum == null)
            {
                return;
            }

            ZamanAsimiSifirla();

            // Without a class id no request is made, but the summary is still refreshed so the
            // counts and the save button match the current list.
            if (_seciliDers == null || _seciliDers.SinifID == null || _seciliDers.SinifID == Guid.Empty)
            {
                ListeDurumuGoster("Sınıf bilgisi çözülemedi. Tahtanın şubesi tanımlı değil veya "
                    + "ders programında bu saat için kayıt yok.");
                OzetiGuncelle();
                return;
            }

            // The status overlay covers the list while the request runs.
            ListeDurumuGoster("Öğrenci listesi getiriliyor...");

            _ogrenciler = await _yoklamaService.OgrencileriGetirAsync(_oturum, (Guid)_seciliDers.SinifID, SeciliDersSirasi());

            // An empty result keeps the overlay up, showing the service's error or a default
            // message.
            if (_ogrenciler.Count == 0)
            {
                ListeDurumuGoster(_yoklamaService.SonHata ?? "Bu sınıf ve ders saati için öğrenci bulunamadı.");
                OzetiGuncelle();
                return;
            }

            // Rows are drawn before the overlay is hidden, and the summary is computed last, once
            // _ogrenciler is final.
            OgrencileriCiz();
            ListeDurumuGizle();
            OzetiGuncelle();
        }

        private void OgrencileriCiz()
        {
            // Layout is suspended so that adding many rows costs one layout pass; it is resumed
            // even if something throws.
            pnlOgrenciListesi.SuspendLayout();
            try
            {
                // Old rows are disposed explicitly, because Controls.Clear only removes them.
                foreach (Control eski in pnlOgrenciListesi.Controls.Cast<Control>().ToList())
                {
                    eski.Dispose();
                }
                pnlOgrenciListesi.Controls.Clear();
                // The button map is rebuilt with the rows, so it never refers to disposed buttons.
                _durumButonlari.Clear();

                // Dock=Top ile en sonda eklenen en üstte durur — listeyi baştan sona korumak
                // için ters sırada ekle.
                for (int i = _ogrenciler.Count - 1; i >= 0; i--)
                {
                    pnlOgrenciListesi.Controls.Add(OgrenciSatiriOlustur(_ogrenciler[i]));
                }
            }
            finally
            {
                pnlOgrenciListesi.ResumeLayout();
            }
        }

        private Panel OgrenciSatiriOlustur(YoklamaOgrenci ogrenci)
        {
            // A locked row gets its own background, a muted name and a reason badge instead of
            // status buttons.
            bool kilitli = KilitliMi(ogrenci);

            YuvarlakPanel satir = new YuvarlakPanel
            {
                Dock = DockStyle.Top,
                Height = Px(SatirYuksekligi),
                BackColor = kilitli ? KilitliSatirZemini : Color.White,
                KenarRengi = Cizgi,
                Yaricap = Px(10),
                Padding = new Padding(Px(16), Px(6), Px(12), Px(6)),
                Margin = new Padding(0, 0, 0, Px(8))
            };

            TableLayoutPanel icerik = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = satir.BackColor,
                ColumnCount = 3,
                RowCount = 1,
                Margin = new Padding(0)
            };
            // Three columns: a fixed-width number, the name taking the rest, and the buttons or
            // badge sized to their content.
            icerik.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, Px(56)));
            icerik.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            icerik.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            icerik.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

            TekSatirEtiket lblNumara = new TekSatirEtiket
            {
                Text = ogrenci.NumaraMetni,
                Font = Yazi(11f, FontStyle.Bold),
                ForeColor = PasifYazi,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Margin = new Padding(0)
            };
            icerik.Controls.Add(lblNumara, 0, 0);

            string notMetni = GunlukNot(ogrenci);

            TableLayoutPanel kimlik = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = satir.BackColor,
                ColumnCount = 1,
                RowCount = 2,
                Margin = new Padding(0)
            };
            kimlik.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            kimlik.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            // The note row has zero height when there is no note, so the name is centered in the
            // full row height.
            kimlik.RowStyles.Add(new RowStyle(SizeType.Absolute, notMetni == null ? 0 : Px(18)));

            TekSatirEtiket lblAdi = new TekSatirEtiket
            {
                Text = ogrenci.AdSoyad,
                Font = Yazi(12f),
                ForeColor = kilitli ? Color.FromArgb(0x47, 0x55, 0x69) : Color.FromArgb(0x11, 0x18, 0x27),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Margin = new Padding(0)
            };
            kimlik.Controls.Add(lblAdi, 0, 0);

            if (notMetni != null)
            {
                TekSatirEtiket lblNot = new TekSatirEtiket
                {
                    Text = notMetni,
                    Font = Yazi(8.5f),
                    ForeColor = Color.FromArgb(0x7C, 0x3A, 0xED),
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.TopLeft,
                    Margin = new Padding(0)
                };
                kimlik.Controls.Add(lblNot, 0, 1);
            }

            icerik.Controls.Add(kimlik, 1, 0);

            if (kilitli)
            {
                // Kilitli öğrencinin durum butonu olmaz; yerine nedenini gösteren rozet çizilir.
                _durumButonlari[ogrenci] = new List<Button>();
                icerik.Controls.Add(KilitRozetiOlustur(ogrenci), 2, 0);
            }
            else
            {
                icerik.Controls.Add(DurumButonlariOlustur(ogrenci), 2, 0);
            }

            satir.Controls.Add(icerik);

            // Paints the student's current SecilenDurum, so the row shows it as soon as it is
            // drawn.
            DurumButonlariniBoya(ogrenci);
            return satir;
        }

        /// <summary>
        /// Nöbetçi olan ya da gün bazlı devamsızlık kaydı bulunan öğrencinin durumu
        /// yoklamada değiştirilemez.
        /// </summary>
        private static bool KilitliMi(YoklamaOgrenci ogrenci)
        {
            return ogrenci.NobetciMi || ogrenci.GunlukDevamsizlikKodID != null;
        }

        /// <summary>
        /// Yoklamada elle seçilebilecek durumlar: nöbetçi durumu listeden çıkarılır.
        /// </summary>
        private static List<DevamsizlikDurumu> SecilebilirDurumlar(List<DevamsizlikDurumu> tumu)
        {
            if (tumu == null)
            {
                // A null response gives an empty list, and unlocked rows then get no status
                // buttons.
                return new List<DevamsizlikDurumu>();
            }
            // Filtered by Sira rather than by label, so the Nöbetçi type is dropped whatever its
            // text is.
            return tumu
                .Where(d => d.Sira != NobetciSirasi)
                .ToList();
        }

        /// <summary>
        /// Öğrencinin satırına seçilebilir her durum için bir buton üretir.
        /// </summary>
        private Control DurumButonlariOlustur(YoklamaOgrenci ogrenci)
        {
            // An auto-sized, unwrapped row of buttons, centered in its table cell by Anchor None.
            FlowLayoutPanel sira = new FlowLayoutPanel
            {
                Anchor = AnchorStyles.None,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                BackColor = Color.White,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Margin = new Padding(Px(10), 0, 0, 0)
            };

            List<Button> butonlar = new List<Button>();
            // Every row computes the same width from _durumTipleri, so buttons line up across
            // rows.
            int butonGenisligi = DurumButonGenisligi();

            foreach (DevamsizlikDurumu durum in _durumTipleri)
            {
                // A click stores the status's Sira, not its position in the list.
                int durumSira = durum.Sira;

                YuvarlakButon buton = new YuvarlakButon
                {
                    Text = durum.Etiket,
                    Width = butonGenisligi,
                    Height = Px(40),
                    Margin = new Padding(Px(3), 0, Px(3), 0),
                    Font = Yazi(9.5f, FontStyle.Bold),
                    Yaricap = Px(8)
                };

                // A click sets the student's status, repaints only that student's buttons and
                // recounts the summary.
                buton.Click += (s, e) =>
                {
                    ZamanAsimiSifirla();
                    ogrenci.SecilenDurum = durumSira;
                    DurumButonlariniBoya(ogrenci);
                    OzetiGuncelle();
                };

                butonlar.Add(buton);
                sira.Controls.Add(buton);
            }

            _durumButonlari[ogrenci] = butonlar;
            return sira;
        }

        /// <summary>
        /// Kilitli öğrenci için durum butonları yerine kilidin nedenini gösteren rozet:
        /// nöbetçiyse "Nöbetçi", değilse gün bazlı kaydın açıklaması.
        /// </summary>
        private Control KilitRozetiOlustur(YoklamaOgrenci ogrenci)
        {
            string metin;
            Color arkaPlan;
            Color kenar;
            Color yazi;

            if (ogrenci.NobetciMi)
            {
                metin = "Nöbetçi";
                arkaPlan = Color.FromArgb(0xF3, 0xE8, 0xFF);
                kenar = Color.FromArgb(0xD8, 0xB4, 0xFE);
                yazi = Color.FromArgb(0x6B, 0x21, 0xA8);
            }
            else
            {
                metin = string.IsNullOrWhiteSpace(ogrenci.GunlukAciklama)
                    ? "Gün bazlı kayıt" : ogrenci.GunlukAciklama.Trim();
                arkaPlan = Color.FromArgb(0xFE, 0xF3, 0xC7);
                kenar = Color.FromArgb(0xFD, 0xE6, 0x8A);
                yazi = Color.FromArgb(0x92, 0x40, 0x0E);
            }

            // The same font object is measured here and then given to the badge label.
            Font font = Yazi(9.5f, FontStyle.Bold);
            // The width is the text width plus Px(28), kept between Px(96) and Px(240). At scale
            // 1, text 40 pixels wide gives 68, raised to 96, and text 300 pixels wide gives 328,
            // cut to 240.
            int genislik = TextRenderer.MeasureText(metin, font,
                new Size(int.MaxValue, int.MaxValue),
                TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width + Px(28);
            if (genislik < Px(96))
            {
                genislik = Px(96);
            }
            if (genislik > Px(240))
            {
                genislik = Px(240);
            }

            YuvarlakPanel rozet = new YuvarlakPanel
            {
                Anchor = AnchorStyles.None,
                BackColor = arkaPlan,
                KenarRengi = kenar,
                Yaricap = Px(8),
                Size = new Size(genislik, Px(34)),
                Margin = new Padding(Px(10), 0, Px(3), 0)
            };

            rozet.Controls.Add(new TekSatirEtiket
            {
                Text = metin,
                Font = font,
                ForeColor = yazi,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding(0)
            });

            return rozet;
        }

        /// <summary>
        /// En geniş durum yazısına göre eşit buton genişliği; en az 80 birim, dörtten
        /// fazla durumda en çok 76, aksi hâlde en çok 110 birim.
        /// </summary>
        private int DurumButonGenisligi()
        {
            int enGenis = 0;
            // The measuring font is disposed after use.
            using (Font font = Yazi(9.5f, FontStyle.Bold))
            {
                foreach (DevamsizlikDurumu durum in _durumTipleri)
                {
                    int genislik = TextRenderer.MeasureText(durum.Etiket, font,
                        new Size(int.MaxValue, int.MaxValue),
                        TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;
                    if (genislik > enGenis)
                    {
                        enGenis = genislik;
                    }
                }
            }

            // Worked values at scale 1: three types with a widest label of 45 give 65, raised to
            // 80; a widest label of 100 gives 120, capped at 110. With more than four types the 80
            // floor is already above the 76 cap, so every button is 76.
            int standart = _durumTipleri.Count > 4 ? Px(76) : Px(110);
            int gereken = enGenis + Px(20);
            if (gereken < Px(80))
            {
                gereken = Px(80);
            }
            return gereken > standart ? standart : gereken;
        }

        /// <summary>
        /// Kilitli öğrencinin adının altında gösterilen açıklama. Nöbet notu, gün bazlı
        /// devamsızlık notundan önce gelir.
        /// </summary>
        private static string GunlukNot(YoklamaOgrenci ogrenci)
        {
            // A duty note wins over a day-level absence note when both apply; null means the row
            // gets no note line.
            if (ogrenci.NobetciMi)
            {
                return string.IsNullOrWhiteSpace(ogrenci.NobetLokasyonu)
                    ? "Nöbet görevi — bu saatte değiştirilemez"
                    : "Nöbet yeri: " + ogrenci.NobetLokasyonu.Trim() + " — bu saatte değiştirilemez";
            }
            if (ogrenci.GunlukDevamsizlikKodID != null)
            {
                return "Gün bazlı devamsızlık kaydı — bu saatte değiştirilemez";
            }
            return null;
        }

        private void DurumButonlariniBoya(YoklamaOgrenci ogrenci)
        {
            List<Button> butonlar;
            // Students with no entry in the map have no drawn row and are skipped.
            if (!_durumButonlari.TryGetValue(ogrenci, out butonlar))
            {
                return;
            }

            for (int i = 0; i < butonlar.Count; i++)
            {
                // Button i was built from _durumTipleri[i], so its Sira is read from there; the
                // index itself is used only if the list is shorter.
                int sira = i < _durumTipleri.Count ? _durumTipleri[i].Sira : i;
                bool secili = sira == ogrenci.SecilenDurum;

                YuvarlakButon yuvarlak = butonlar[i] as YuvarlakButon;
                if (secili)
                {
                    // A Sira value outside the color table uses the first color.
                    Color renk = sira >= 0 && sira < DurumRenkleri.Length ? DurumRenkleri[sira] : DurumRenkleri[0];
                    butonlar[i].BackColor = renk;
                    butonlar[i].ForeColor = Color.White;
                    if (yuvarlak != null)
                    {
                        yuvarlak.KenarRengi = Color.Transparent;
                    }
                }
                else
                {
                    butonlar[i].BackColor = Color.White;
                    butonlar[i].ForeColor = PasifYazi;
                    if (yuvarlak != null)
                    {
                        yuvarlak.KenarRengi = Cizgi;
                    }
                }
                // Forces a repaint, since the border color is a custom property.
                butonlar[i].Invalidate();
            }
        }

        private void btnTumuVar_Click(object sender, EventArgs e)
        {
            ZamanAsimiSifirla();

            foreach (YoklamaOgrenci ogrenci in _ogrenciler)
            {
                // Locked students keep their status; everyone else becomes 0 (Var), even if they
                // were marked Yok or Geç before.
                if (!KilitliMi(ogrenci))
                {
                    ogrenci.SecilenDurum = 0;
                    DurumButonlariniBoya(ogrenci);
                }
            }
            OzetiGuncelle();
        }

        private void OzetiGuncelle()
        {
            int toplam = _ogrenciler.Count;
            // Counts by status number: 1 Yok, 2 Geç, 3 Nöbetçi.
            int yok = _ogrenciler.Count(o => o.SecilenDurum == 1);
            int gec = _ogrenciler.Count(o => o.SecilenDurum == 2);
            int nobetci = _ogrenciler.Count(o => o.SecilenDurum == 3);
            // Every student not in those three is counted under Var, so the shown parts always add
            // up to Toplam. Example: 30 students with 2 Yok and 1 Geç give "Toplam 30 · Var 27 ·
            // Yok 2 · Geç 1".
            int mevcut = toplam - yok - gec - nobetci;

            List<string> parcalar = new List<string>
            {
                "Toplam " + toplam,
                "Var " + mevcut
            };
            if (yok > 0)
            {
                parcalar.Add("Yok " + yok);
            }
            if (gec > 0)
            {
                parcalar.Add("Geç " + gec);
            }
            if (nobetci > 0)
            {
                parcalar.Add("Nöbetçi " + nobetci);
            }

            lblOzet.Text = string.Join("  ·  ", parcalar);
            // Saving is possible only with at least one student.
            btnKaydet.Enabled = toplam > 0;
        }

        private void ListeDurumuGoster(string mesaj)
        {
            // The message panel and the student list fill the same body, so bringing this one to
            // the front covers the list.
            lblListeDurum.Text = mesaj;
            pnlListeDurum.Visible = true;
            pnlListeDurum.BringToFront();
        }

        private void ListeDurumuGizle()
        {
            pnlListeDurum.Visible = false;
        }

        #endregion

        #region Kaydet

        private async void btnKaydet_Click(object sender, EventArgs e)
        {
            // The event handler is async void so it can await; the whole flow is in KaydetAsync.
            await KaydetAsync();
        }

        private async Task KaydetAsync()
        {
            // Nothing can be saved before both a session and a lesson exist.
            if (_oturum == null || _seciliDers == null)
            {
                return;
            }

            ZamanAsimiSifirla();

            // An expired session sends the teacher back to the PIN step. The selected lesson is
            // kept, so only the PIN has to be entered again. The message goes to the PIN step, because
            // BasaDon hides the list step.
            if (!_oturum.TokenGecerli)
            {
                BasaDon();
                HataGoster("Oturum süresi doldu. PIN'inizi yeniden girin.");
                return;
            }

            // Disabled during the request so the list cannot be sent twice, and re-enabled only
            // after a failure; after a success the window closes.
            btnKaydet.Enabled = false;
            DurumBildir("Kaydediliyor...", false);

            // Sends the selected lesson, its resolved hour and every student with their
            // SecilenDurum.
            YoklamaKayitSonucu sonuc = await _yoklamaService.KaydetAsync(_oturum, _seciliDers, SeciliDersSirasi(),
                _ogrenciler);

            btnKaydet.Enabled = !sonuc.Basarili;

            if (sonuc.Basarili)
            {
                DurumBildir("Yoklama kaydedildi.", false);

                // A short pause keeps the success message visible before the window closes.
                await Task.Delay(1200);
                Close();
                return;
            }

            // On failure the list stays open with its marks, so the teacher can try again.
            DurumBildir(sonuc.Mesaj ?? "Yoklama kaydedilemedi.", true);
        }

        private void DurumBildir(string mesaj, bool hata)
        {
            lblKayitDurumu.Text = mesaj;
            // Error messages and progress or success messages use two fixed colors.
            lblKayitDurumu.ForeColor = hata ? Kirmizi : Color.FromArgb(0x16, 0xA3, 0x4A);
        }

        private void BasaDon()
        {
            // Drops the session, PIN and students; _seciliDers is kept, so the same lesson is used
            // after the next PIN.
            _oturum = null;
            _pin = string.Empty;
            _ogrenciler.Clear();
            _durumButonlari.Clear();

            // With _ogrenciler empty, OgrencileriCiz only disposes and removes the old rows.
            OgrencileriCiz();
            pnlListeAdimi.Visible = false;
            pnlPinAdimi.Visible = true;
            pnlPinAdimi.BringToFront();

            // Recomputes the confirm button for the emptied PIN, which leaves it disabled.
            PinGosterimiGuncelle();
        }

        #endregion

        #region Kapatma

        private void btnKapat_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Physical keys mirror the on-screen keypad only while the PIN step is visible. This
            // runs before the focused control sees the key, and returning true marks the key as
            // handled.
            if (pnlPinAdimi.Visible)
            {
                if (keyData >= Keys.D0 && keyData <= Keys.D9)
                {
                    // Key code minus D0 gives the digit, so Keys.D7 - Keys.D0 = 7. keyData
                    // includes modifier bits, so Shift+7 falls outside the range and is not taken
                    // as a digit.
                    RakamEkle(((int)(keyData - Keys.D0)).ToString());
                    return true;
                }
                if (keyData >= Keys.NumPad0 && keyData <= Keys.NumPad9)
                {
                    // Numpad keys are mapped the same way, so NumPad4 - NumPad0 = 4.
                    RakamEkle(((int)(keyData - Keys.NumPad0)).ToString());
                    return true;
                }
                if (keyData == Keys.Back)
                {
                    RakamSil();
                    return true;
                }
                // Enter counts only when the confirm button could be clicked.
                if (keyData == Keys.Enter && btnPinOnayla.Enabled)
                {
                    PinOnaylaAsync();
                    return true;
                }
            }

            // Escape closes the window from any step.
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stopping the timer keeps a pending tick from calling Close again. The service is
            // disposed here because this form created it.
            tmrZamanAsimi.Stop();
            _yoklamaService.Dispose();
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            // components holds tmrZamanAsimi, so disposing the form also disposes the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Container for non-control components; only the timer is added to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlUst;
        private System.Windows.Forms.TableLayoutPanel tblUst;
        private System.Windows.Forms.TableLayoutPanel tblUstBaslik;
        private TekSatirEtiket lblBaslik;
        private TekSatirEtiket lblUstBilgi;
        private YuvarlakButon btnKapat;
        private System.Windows.Forms.Panel pnlPinAdimi;
        private System.Windows.Forms.TableLayoutPanel tblPinDikey;
        private System.Windows.Forms.TableLayoutPanel tblPinIcerik;
        private YuvarlakPanel pnlDersKarti;
        private System.Windows.Forms.TableLayoutPanel tblDersKarti;
        private System.Windows.Forms.Label lblDersBilgisi;
        private System.Windows.Forms.Label lblOgretmenBilgisi;
        private YuvarlakButon btnOgretmenDegistir;
        private System.Windows.Forms.Label lblPinBaslik;
        private PinGostergesi pinGostergesi;
        private System.Windows.Forms.Label lblPinHata;
        private System.Windows.Forms.TableLayoutPanel pnlTusTakimi;
        private YuvarlakButon btnPinOnayla;
        private System.Windows.Forms.ProgressBar prgPin;
        private System.Windows.Forms.Panel pnlSecimAdimi;
        private System.Windows.Forms.Label lblSecimBaslik;
        private System.Windows.Forms.Label lblSecimAciklama;
        private System.Windows.Forms.Panel pnlSecimListesi;
        private YuvarlakButon btnSecimVazgec;
        private System.Windows.Forms.Panel pnlListeAdimi;
        private System.Windows.Forms.Panel pnlUstAraclar;
        private System.Windows.Forms.TableLayoutPanel tblAraclar;
        private System.Windows.Forms.TableLayoutPanel tblAraclarBaslik;
        private System.Windows.Forms.FlowLayoutPanel flwAraclarButonlar;
        private TekSatirEtiket lblListeDers;
        private TekSatirEtiket lblListeOgretmen;
        private YuvarlakButon btnTumuVar;
        private YuvarlakButon btnYenile;
        private System.Windows.Forms.Panel pnlListeGovde;
        private System.Windows.Forms.Panel pnlOgrenciListesi;
        private System.Windows.Forms.Panel pnlListeDurum;
        private System.Windows.Forms.Label lblListeDurum;
        private System.Windows.Forms.Panel pnlAlt;
        private System.Windows.Forms.TableLayoutPanel tblAlt;
        private System.Windows.Forms.TableLayoutPanel tblAltOzet;
        private TekSatirEtiket lblOzet;
        private TekSatirEtiket lblKayitDurumu;
        private YuvarlakButon btnKaydet;
        /// <summary>
        /// Its interval is replaced in ZamanAsimiBaslat by the configured timeout, and it is
        /// switched off there when that timeout is zero or less.
        /// </summary>
        private System.Windows.Forms.Timer tmrZamanAsimi;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlUst = new System.Windows.Forms.Panel();
            this.tblUst = new System.Windows.Forms.TableLayoutPanel();
            this.tblUstBaslik = new System.Windows.Forms.TableLayoutPanel();
            this.lblBaslik = new TekSatirEtiket();
            this.lblUstBilgi = new TekSatirEtiket();
            this.btnKapat = new YuvarlakButon();
            this.pnlPinAdimi = new System.Windows.Forms.Panel();
            this.tblPinDikey = new System.Windows.Forms.TableLayoutPanel();
            this.tblPinIcerik = new System.Windows.Forms.TableLayoutPanel();
            this.pnlDersKarti = new YuvarlakPanel();
            this.tblDersKarti = new System.Windows.Forms.TableLayoutPanel();
            this.lblDersBilgisi = new System.Windows.Forms.Label();
            this.lblOgretmenBilgisi = new System.Windows.Forms.Label();
            this.btnOgretmenDegistir = new YuvarlakButon();
            this.lblPinBaslik = new System.Windows.Forms.Label();
            this.pinGostergesi = new PinGostergesi();
            this.lblPinHata = new System.Windows.Forms.Label();
            this.pnlTusTakimi = new System.Windows.Forms.TableLayoutPanel();
            this.btnPinOnayla = new YuvarlakButon();
            this.prgPin = new System.Windows.Forms.ProgressBar();
            this.pnlSecimAdimi = new System.Windows.Forms.Panel();
            this.lblSecimBaslik = new System.Windows.Forms.Label();
            this.lblSecimAciklama = new System.Windows.Forms.Label();
            this.pnlSecimListesi = new System.Windows.Forms.Panel();
            this.btnSecimVazgec = new YuvarlakButon();
            this.pnlListeAdimi = new System.Windows.Forms.Panel();
            this.pnlListeGovde = new System.Windows.Forms.Panel();
            this.pnlOgrenciListesi = new System.Windows.Forms.Panel();
            this.pnlListeDurum = new System.Windows.Forms.Panel();
            this.lblListeDurum = new System.Windows.Forms.Label();
            this.pnlUstAraclar = new System.Windows.Forms.Panel();
            this.tblAraclar = new System.Windows.Forms.TableLayoutPanel();
            this.tblAraclarBaslik = new System.Windows.Forms.TableLayoutPanel();
            this.flwAraclarButonlar = new System.Windows.Forms.FlowLayoutPanel();
            this.lblListeDers = new TekSatirEtiket();
            this.lblListeOgretmen = new TekSatirEtiket();
            this.btnTumuVar = new YuvarlakButon();
            this.btnYenile = new YuvarlakButon();
            this.pnlAlt = new System.Windows.Forms.Panel();
            this.tblAlt = new System.Windows.Forms.TableLayoutPanel();
            this.tblAltOzet = new System.Windows.Forms.TableLayoutPanel();
            this.lblOzet = new TekSatirEtiket();
            this.lblKayitDurumu = new TekSatirEtiket();
            this.btnKaydet = new YuvarlakButon();
            this.tmrZamanAsimi = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // pnlUst
            // 
            this.pnlUst.BackColor = Mavi;
            this.pnlUst.Controls.Add(this.tblUst);
            this.pnlUst.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlUst.Height = Px(72);
            this.pnlUst.Padding = new System.Windows.Forms.Padding(Px(20), Px(10), Px(12), Px(10));
            // 
            // tblUst
            // 
            this.tblUst.BackColor = Mavi;
            this.tblUst.ColumnCount = 2;
            this.tblUst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblUst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblUst.Controls.Add(this.tblUstBaslik, 0, 0);
            this.tblUst.Controls.Add(this.btnKapat, 1, 0);
            this.tblUst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblUst.RowCount = 1;
            this.tblUst.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // tblUstBaslik
            // 
            this.tblUstBaslik.BackColor = Mavi;
            this.tblUstBaslik.ColumnCount = 1;
            this.tblUstBaslik.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblUstBaslik.Controls.Add(this.lblBaslik, 0, 0);
            this.tblUstBaslik.Controls.Add(this.lblUstBilgi, 0, 1);
            this.tblUstBaslik.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblUstBaslik.Margin = new System.Windows.Forms.Padding(0);
            this.tblUstBaslik.RowCount = 2;
            this.tblUstBaslik.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tblUstBaslik.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            // 
            // lblBaslik
            // 
            this.lblBaslik.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBaslik.Font = Yazi(13f, System.Drawing.FontStyle.Bold);
            this.lblBaslik.ForeColor = System.Drawing.Color.White;
            this.lblBaslik.Margin = new System.Windows.Forms.Padding(0);
            this.lblBaslik.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblBaslik.Text = "Yoklama";
            // 
            // lblUstBilgi
            // 
            this.lblUstBilgi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUstBilgi.Font = Yazi(9f);
            this.lblUstBilgi.ForeColor = AcikMavi;
            this.lblUstBilgi.Margin = new System.Windows.Forms.Padding(0);
            this.lblUstBilgi.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblUstBilgi.Text = "Ders bilgisi alınıyor...";
            // 
            // btnKapat
            // 
            this.btnKapat.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnKapat.BackColor = MaviKoyu;
            this.btnKapat.Font = new System.Drawing.Font("Segoe UI", 10f * Olcek, System.Drawing.FontStyle.Bold);
            this.btnKapat.ForeColor = System.Drawing.Color.White;
            this.btnKapat.Margin = new System.Windows.Forms.Padding(Px(8), 0, 0, 0);
            this.btnKapat.Size = new System.Drawing.Size(Px(88), Px(40));
            this.btnKapat.Text = "Kapat";
            this.btnKapat.Yaricap = Px(8);
            this.btnKapat.Click += new System.EventHandler(this.btnKapat_Click);
            // 
            // pnlPinAdimi
            // 
            this.pnlPinAdimi.AutoScroll = true;
            this.pnlPinAdimi.BackColor = Zemin;
            this.pnlPinAdimi.Controls.Add(this.tblPinDikey);
            this.pnlPinAdimi.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // tblPinDikey
            // 
            this.tblPinDikey.BackColor = Zemin;
            this.tblPinDikey.ColumnCount = 1;
            this.tblPinDikey.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblPinDikey.Controls.Add(this.tblPinIcerik, 0, 1);
            this.tblPinDikey.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblPinDikey.RowCount = 3;
            this.tblPinDikey.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblPinDikey.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblPinDikey.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            // 
            // tblPinIcerik
            // 
            this.tblPinIcerik.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tblPinIcerik.AutoSize = true;
            this.tblPinIcerik.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblPinIcerik.BackColor = Zemin;
            this.tblPinIcerik.ColumnCount = 1;
            this.tblPinIcerik.RowCount = 7;
            this.tblPinIcerik.Controls.Add(this.pnlDersKarti, 0, 0);
            this.tblPinIcerik.Controls.Add(this.lblPinBaslik, 0, 1);
            this.tblPinIcerik.Controls.Add(this.pinGostergesi, 0, 2);
            this.tblPinIcerik.Controls.Add(this.lblPinHata, 0, 3);
            this.tblPinIcerik.Controls.Add(this.pnlTusTakimi, 0, 4);
            this.tblPinIcerik.Controls.Add(this.btnPinOnayla, 0, 5);
            this.tblPinIcerik.Controls.Add(this.prgPin, 0, 6);
            this.tblPinIcerik.Margin = new System.Windows.Forms.Padding(Px(16));
            for (int i = 0; i < 7; i++)
            {
                this.tblPinIcerik.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            }
            // 
            // pnlDersKarti
            // 
            this.pnlDersKarti.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlDersKarti.AutoSize = true;
            this.pnlDersKarti.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlDersKarti.BackColor = System.Drawing.Color.White;
            this.pnlDersKarti.Controls.Add(this.tblDersKarti);
            this.pnlDersKarti.KenarRengi = Cizgi;
            this.pnlDersKarti.Yaricap = Px(14);
            this.pnlDersKarti.MinimumSize = new System.Drawing.Size(Px(360), 0);
            this.pnlDersKarti.Padding = new System.Windows.Forms.Padding(Px(20), Px(16), Px(20), Px(16));
            this.pnlDersKarti.Margin = new System.Windows.Forms.Padding(0, 0, 0, Px(20));
            // 
            // tblDersKarti
            // 
            this.tblDersKarti.AutoSize = true;
            this.tblDersKarti.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tblDersKarti.BackColor = System.Drawing.Color.White;
            this.tblDersKarti.ColumnCount = 1;
            this.tblDersKarti.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblDersKarti.Controls.Add(this.lblDersBilgisi, 0, 0);
            this.tblDersKarti.Controls.Add(this.lblOgretmenBilgisi, 0, 1);
            this.tblDersKarti.Controls.Add(this.btnOgretmenDegistir, 0, 2);
            this.tblDersKarti.Dock = System.Windows.Forms.DockStyle.Top;
            this.tblDersKarti.RowCount = 3;
            this.tblDersKarti.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblDersKarti.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblDersKarti.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            // 
            // lblDersBilgisi
            // 
            this.lblDersBilgisi.AutoSize = true;
            this.lblDersBilgisi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDersBilgisi.Font = Yazi(12f, System.Drawing.FontStyle.Bold);
            this.lblDersBilgisi.ForeColor = KoyuYazi;
            this.lblDersBilgisi.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDersBilgisi.Text = "—";
            // 
            // lblOgretmenBilgisi
            // 
            this.lblOgretmenBilgisi.AutoSize = true;
            this.lblOgretmenBilgisi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOgretmenBilgisi.Font = Yazi(10.5f, System.Drawing.FontStyle.Bold);
            this.lblOgretmenBilgisi.ForeColor = Mavi;
            this.lblOgretmenBilgisi.Margin = new System.Windows.Forms.Padding(0, Px(2), 0, Px(12));
            this.lblOgretmenBilgisi.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblOgretmenBilgisi.Text = "—";
            // 
            // btnOgretmenDegistir
            // 
            this.btnOgretmenDegistir.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOgretmenDegistir.BackColor = Color.White;
            this.btnOgretmenDegistir.ForeColor = GriButonYazi;
            this.btnOgretmenDegistir.Font = Yazi(9f);
            this.btnOgretmenDegistir.KenarRengi = Cizgi;
            this.btnOgretmenDegistir.Margin = new System.Windows.Forms.Padding(0);
            this.btnOgretmenDegistir.Size = new System.Drawing.Size(Px(180), Px(32));
            this.btnOgretmenDegistir.Text = "Ders / öğretmen değiştir";
            this.btnOgretmenDegistir.Yaricap = Px(8);
            this.btnOgretmenDegistir.Click += new System.EventHandler(this.btnOgretmenDegistir_Click);
            // 
            // lblPinBaslik
            // 
            this.lblPinBaslik.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblPinBaslik.AutoSize = true;
            this.lblPinBaslik.Font = Yazi(10.5f, System.Drawing.FontStyle.Bold);
            this.lblPinBaslik.ForeColor = GriYazi;
            this.lblPinBaslik.Margin = new System.Windows.Forms.Padding(0, 0, 0, Px(14));
            this.lblPinBaslik.Text = "PIN'inizi girin";
            // 
            // pinGostergesi
            // 
            this.pinGostergesi.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pinGostergesi.BackColor = Zemin;
            this.pinGostergesi.BosRenk = Color.FromArgb(0xCB, 0xD5, 0xE1);
            this.pinGostergesi.Aralik = Px(16);
            this.pinGostergesi.DoluRenk = Mavi;
            this.pinGostergesi.Hane = 6;
            this.pinGostergesi.Margin = new System.Windows.Forms.Padding(0, 0, 0, Px(16));
            this.pinGostergesi.NoktaCapi = Px(14);
            this.pinGostergesi.Size = new System.Drawing.Size(Px(164), Px(28));
            // 
            // lblPinHata
            // 
            this.lblPinHata.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblPinHata.AutoSize = true;
            this.lblPinHata.Font = Yazi(9f);
            this.lblPinHata.ForeColor = Kirmizi;
            this.lblPinHata.Margin = new System.Windows.Forms.Padding(0, 0, 0, Px(10));
            this.lblPinHata.MaximumSize = new System.Drawing.Size(Px(380), 0);
            this.lblPinHata.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPinHata.Visible = false;
            // 
            // pnlTusTakimi
            // 
            this.pnlTusTakimi.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlTusTakimi.AutoSize = true;
            this.pnlTusTakimi.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlTusTakimi.BackColor = Zemin;
            this.pnlTusTakimi.ColumnCount = 3;
            this.pnlTusTakimi.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlTusTakimi.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlTusTakimi.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlTusTakimi.Margin = new System.Windows.Forms.Padding(0, 0, 0, Px(18));
            this.pnlTusTakimi.RowCount = 4;
            this.pnlTusTakimi.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlTusTakimi.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlTusTakimi.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.pnlTusTakimi.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            // 
            // btnPinOnayla
            // 
            this.btnPinOnayla.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPinOnayla.BackColor = Mavi;
            this.btnPinOnayla.Enabled = false;
            this.btnPinOnayla.ForeColor = System.Drawing.Color.White;
            this.btnPinOnayla.Font = Yazi(11f, System.Drawing.FontStyle.Bold);
            this.btnPinOnayla.Margin = new System.Windows.Forms.Padding(0);
            this.btnPinOnayla.Size = new System.Drawing.Size(Px(268), Px(48));
            this.btnPinOnayla.Text = "Yoklamayı Aç";
            this.btnPinOnayla.Yaricap = Px(12);
            this.btnPinOnayla.Click += new System.EventHandler(this.btnPinOnayla_Click);
            // 
            // prgPin
            // 
            this.prgPin.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.prgPin.Margin = new System.Windows.Forms.Padding(0, Px(8), 0, 0);
            this.prgPin.Size = new System.Drawing.Size(Px(268), Px(4));
            this.prgPin.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.prgPin.Visible = false;
            // 
            // pnlSecimAdimi
            // 
            this.pnlSecimAdimi.BackColor = Zemin;
            this.pnlSecimAdimi.Controls.Add(this.pnlSecimListesi);
            this.pnlSecimAdimi.Controls.Add(this.btnSecimVazgec);
            this.pnlSecimAdimi.Controls.Add(this.lblSecimAciklama);
            this.pnlSecimAdimi.Controls.Add(this.lblSecimBaslik);
            this.pnlSecimAdimi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSecimAdimi.Padding = new System.Windows.Forms.Padding(Px(18));
            this.pnlSecimAdimi.Visible = false;
            // 
            // lblSecimBaslik
            // 
            this.lblSecimBaslik.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSecimBaslik.Font = Yazi(12f, System.Drawing.FontStyle.Bold);
            this.lblSecimBaslik.ForeColor = KoyuYazi;
            this.lblSecimBaslik.Height = Px(34);
            this.lblSecimBaslik.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSecimBaslik.Text = "Dersi veren öğretmeni seçin";
            // 
            // lblSecimAciklama
            // 
            this.lblSecimAciklama.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSecimAciklama.Font = Yazi(9f);
            this.lblSecimAciklama.ForeColor = GriYazi;
            this.lblSecimAciklama.Height = Px(34);
            this.lblSecimAciklama.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnSecimVazgec
            // 
            this.btnSecimVazgec.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnSecimVazgec.BackColor = Color.White;
            this.btnSecimVazgec.ForeColor = GriButonYazi;
            this.btnSecimVazgec.Font = Yazi(10f);
            this.btnSecimVazgec.Height = Px(44);
            this.btnSecimVazgec.KenarRengi = Cizgi;
            this.btnSecimVazgec.Text = "Vazgeç";
            this.btnSecimVazgec.Yaricap = Px(10);
            this.btnSecimVazgec.Click += new System.EventHandler(this.btnSecimVazgec_Click);
            // 
            // pnlSecimListesi
            // 
            this.pnlSecimListesi.AutoScroll = true;
            this.pnlSecimListesi.BackColor = Zemin;
            this.pnlSecimListesi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSecimListesi.Padding = new System.Windows.Forms.Padding(0, Px(8), 0, Px(8));
            // 
            // pnlListeAdimi
            // 
            this.pnlListeAdimi.BackColor = Zemin;
            this.pnlListeAdimi.Controls.Add(this.pnlListeGovde);
            this.pnlListeAdimi.Controls.Add(this.pnlUstAraclar);
            this.pnlListeAdimi.Controls.Add(this.pnlAlt);
            this.pnlListeAdimi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlListeAdimi.Visible = false;
            // 
            // pnlUstAraclar
            // 
            this.pnlUstAraclar.BackColor = System.Drawing.Color.White;
            this.pnlUstAraclar.Controls.Add(this.tblAraclar);
            this.pnlUstAraclar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlUstAraclar.Height = Px(68);
            this.pnlUstAraclar.Padding = new System.Windows.Forms.Padding(Px(18), Px(8), Px(18), Px(8));
            // 
            // tblAraclar
            // 
            this.tblAraclar.BackColor = System.Drawing.Color.White;
            this.tblAraclar.ColumnCount = 2;
            this.tblAraclar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblAraclar.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblAraclar.Controls.Add(this.tblAraclarBaslik, 0, 0);
            this.tblAraclar.Controls.Add(this.flwAraclarButonlar, 1, 0);
            this.tblAraclar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblAraclar.RowCount = 1;
            this.tblAraclar.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // 
            // tblAraclarBaslik
            // 
            this.tblAraclarBaslik.BackColor = System.Drawing.Color.White;
            this.tblAraclarBaslik.ColumnCount = 1;
            this.tblAraclarBaslik.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblAraclarBaslik.Controls.Add(this.lblListeDers, 0, 0);
            this.tblAraclarBaslik.Controls.Add(this.lblListeOgretmen, 0, 1);
            this.tblAraclarBaslik.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblAraclarBaslik.Margin = new System.Windows.Forms.Padding(0);
            this.tblAraclarBaslik.RowCount = 2;
            this.tblAraclarBaslik.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tblAraclarBaslik.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            // 
            // lblListeDers
            // 
            this.lblListeDers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblListeDers.Font = Yazi(11f, System.Drawing.FontStyle.Bold);
            this.lblListeDers.ForeColor = KoyuYazi;
            this.lblListeDers.Margin = new System.Windows.Forms.Padding(0);
            this.lblListeDers.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblListeOgretmen
            // 
            this.lblListeOgretmen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblListeOgretmen.Font = Yazi(9f);
            this.lblListeOgretmen.ForeColor = GriYazi;
            this.lblListeOgretmen.Margin = new System.Windows.Forms.Padding(0);
            this.lblListeOgretmen.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // flwAraclarButonlar
            // 
            this.flwAraclarButonlar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.flwAraclarButonlar.AutoSize = true;
            this.flwAraclarButonlar.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flwAraclarButonlar.BackColor = System.Drawing.Color.White;
            this.flwAraclarButonlar.Controls.Add(this.btnTumuVar);
            this.flwAraclarButonlar.Controls.Add(this.btnYenile);
            this.flwAraclarButonlar.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
            this.flwAraclarButonlar.Margin = new System.Windows.Forms.Padding(Px(10), 0, 0, 0);
            this.flwAraclarButonlar.WrapContents = false;
            // 
            // btnTumuVar
            // 
            this.btnTumuVar.BackColor = System.Drawing.Color.White;
            this.btnTumuVar.ForeColor = GriButonYazi;
            this.btnTumuVar.Font = Yazi(9.5f);
            this.btnTumuVar.KenarRengi = Cizgi;
            this.btnTumuVar.Margin = new System.Windows.Forms.Padding(0, 0, Px(6), 0);
            this.btnTumuVar.Size = new System.Drawing.Size(Px(106), Px(40));
            this.btnTumuVar.Text = "Tümü Var";
            this.btnTumuVar.Yaricap = Px(8);
            this.btnTumuVar.Click += new System.EventHandler(this.btnTumuVar_Click);
            //
            // btnYenile
            //
            this.btnYenile.BackColor = System.Drawing.Color.White;
            this.btnYenile.ForeColor = GriButonYazi;
            this.btnYenile.Font = Yazi(9.5f);
            this.btnYenile.KenarRengi = Cizgi;
            this.btnYenile.Margin = new System.Windows.Forms.Padding(0);
            this.btnYenile.Size = new System.Drawing.Size(Px(88), Px(40));
            this.btnYenile.Text = "Yenile";
            this.btnYenile.Yaricap = Px(8);
            this.btnYenile.Click += new System.EventHandler(this.btnYenile_Click);
            //
            // pnlListeGovde
            //
            this.pnlListeGovde.Controls.Add(this.pnlOgrenciListesi);
            this.pnlListeGovde.Controls.Add(this.pnlListeDurum);
            this.pnlListeGovde.Dock = System.Windows.Forms.DockStyle.Fill;
            //
            // pnlOgrenciListesi
            //
            this.pnlOgrenciListesi.AutoScroll = true;
            this.pnlOgrenciListesi.BackColor = Zemin;
            this.pnlOgrenciListesi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOgrenciListesi.Padding = new System.Windows.Forms.Padding(Px(14), Px(12), Px(14), Px(12));
            //
            // pnlListeDurum
            //
            this.pnlListeDurum.BackColor = Zemin;
            this.pnlListeDurum.Controls.Add(this.lblListeDurum);
            this.pnlListeDurum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlListeDurum.Visible = false;
            //
            // lblListeDurum
            //
            this.lblListeDurum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblListeDurum.Font = Yazi(10.5f);
            this.lblListeDurum.ForeColor = GriYazi;
            this.lblListeDurum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // pnlAlt
            //
            this.pnlAlt.BackColor = System.Drawing.Color.White;
            this.pnlAlt.Controls.Add(this.tblAlt);
            this.pnlAlt.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlAlt.Height = Px(78);
            this.pnlAlt.Padding = new System.Windows.Forms.Padding(Px(18), Px(10), Px(18), Px(10));
            //
            // tblAlt
            //
            this.tblAlt.BackColor = System.Drawing.Color.White;
            this.tblAlt.ColumnCount = 2;
            this.tblAlt.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblAlt.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblAlt.Controls.Add(this.tblAltOzet, 0, 0);
            this.tblAlt.Controls.Add(this.btnKaydet, 1, 0);
            this.tblAlt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblAlt.RowCount = 1;
            this.tblAlt.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            //
            // tblAltOzet
            //
            this.tblAltOzet.BackColor = System.Drawing.Color.White;
            this.tblAltOzet.ColumnCount = 1;
            this.tblAltOzet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblAltOzet.Controls.Add(this.lblOzet, 0, 0);
            this.tblAltOzet.Controls.Add(this.lblKayitDurumu, 0, 1);
            this.tblAltOzet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblAltOzet.Margin = new System.Windows.Forms.Padding(0);
            this.tblAltOzet.RowCount = 2;
            this.tblAltOzet.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tblAltOzet.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            //
            // lblOzet
            //
            this.lblOzet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblOzet.Font = Yazi(10.5f, System.Drawing.FontStyle.Bold);
            this.lblOzet.ForeColor = KoyuYazi;
            this.lblOzet.Margin = new System.Windows.Forms.Padding(0);
            this.lblOzet.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            //
            // lblKayitDurumu
            //
            this.lblKayitDurumu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblKayitDurumu.Font = Yazi(9f);
            this.lblKayitDurumu.ForeColor = GriYazi;
            this.lblKayitDurumu.Margin = new System.Windows.Forms.Padding(0);
            this.lblKayitDurumu.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            //
            // btnKaydet
            //
            this.btnKaydet.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnKaydet.BackColor = Mavi;
            this.btnKaydet.ForeColor = System.Drawing.Color.White;
            this.btnKaydet.Font = Yazi(11f, System.Drawing.FontStyle.Bold);
            this.btnKaydet.Margin = new System.Windows.Forms.Padding(Px(12), 0, 0, 0);
            this.btnKaydet.Size = new System.Drawing.Size(Px(192), Px(48));
            this.btnKaydet.Text = "Kaydet";
            this.btnKaydet.Yaricap = Px(10);
            this.btnKaydet.Click += new System.EventHandler(this.btnKaydet_Click);
            //
            // tmrZamanAsimi
            //
            this.tmrZamanAsimi.Interval = 900000;
            this.tmrZamanAsimi.Tick += new System.EventHandler(this.tmrZamanAsimi_Tick);
            //
            // FormYoklama
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = Zemin;
            this.ClientSize = PencereBoyutu();
            this.Controls.Add(this.pnlListeAdimi);
            this.Controls.Add(this.pnlSecimAdimi);
            this.Controls.Add(this.pnlPinAdimi);
            this.Controls.Add(this.pnlUst);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(Px(640), Px(520));
            this.Name = "FormYoklama";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Yoklama";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.ResumeLayout(false);
        }

        #endregion

    }
}
