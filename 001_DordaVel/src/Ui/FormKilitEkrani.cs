/*
 * The lock screen: a borderless, full-screen, topmost window that shows the board's description,
 * location and branch, today's lessons with the current or next one marked, one message line and
 * a "Yoklama" button. The button shows only when the loaded schedule's settings turn attendance
 * on, and it opens FormYoklama with the schedule service. Yenile redraws everything from the
 * settings and the service; UiControl calls it on the UI thread.
 */
using DordaVel.Models;
using DordaVel.Properties;
using DordaVel.Services;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DordaVel.Ui
{
    /// <summary>
    /// The window covers the primary screen until UiControl hides it on unlock.
    /// </summary>
    public class FormKilitEkrani : Form
    {
        private static readonly Color Zemin = Color.FromArgb(0x0F, 0x17, 0x2A);
        private static readonly Color AcikYazi = Color.FromArgb(0xF8, 0xFA, 0xFC);
        private static readonly Color GriYazi = Color.FromArgb(0x94, 0xA3, 0xB8);
        private static readonly Color Mavi = Color.FromArgb(0x25, 0x63, 0xEB);

        private readonly DersSaatiService _dersSaatiService;

        internal readonly TekSatirEtiket lblAciklama;
        internal readonly TekSatirEtiket lblKonum;
        internal readonly ListBox lstDersler;
        internal readonly TekSatirEtiket lblMesaj;
        internal readonly YuvarlakButon btnYoklama;

        public FormKilitEkrani(DersSaatiService dersSaatiService)
        {
            _dersSaatiService = dersSaatiService;

            Text = "Tahta kilitli";
            FormBorderStyle = FormBorderStyle.None;
            // Pencere yöneticisi olmayan masaüstünde de tüm ekranı kaplasın.
            StartPosition = FormStartPosition.Manual;
            // Bounds, not WorkingArea, so the taskbar area is covered too.
            Bounds = Screen.PrimaryScreen.Bounds;
            TopMost = true;
            ShowInTaskbar = false;
            BackColor = Zemin;
            Padding = new Padding(60, 40, 60, 40);

            // The heights are in pixels and fix each top-docked line: 64 for the description, 40
            // for location and branch.
            lblAciklama = Etiket(28f, FontStyle.Bold, AcikYazi, 64);
            lblKonum = Etiket(14f, FontStyle.Regular, GriYazi, 40);
            // The amber message line sits at the bottom edge, below the button.
            lblMesaj = Etiket(12f, FontStyle.Regular, Color.FromArgb(0xFB, 0xBF, 0x24), 36);
            lblMesaj.Dock = DockStyle.Bottom;

            lstDersler = new ListBox
            {
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                BackColor = Zemin,
                ForeColor = AcikYazi,
                Font = new Font("Segoe UI", 16f),
                IntegralHeight = false,
                SelectionMode = SelectionMode.None
            };

            btnYoklama = new YuvarlakButon
            {
                Text = "Yoklama",
                Dock = DockStyle.Bottom,
                Height = 56,
                Font = new Font("Segoe UI", 14f, FontStyle.Bold),
                BackColor = Mavi,
                ForeColor = Color.White,
                Yaricap = 12,
                Visible = false
            };
            // Each click builds a new FormYoklama owned by the lock screen, so it is shown above
            // it.
            btnYoklama.Click += (s, e) => new FormYoklama(_dersSaatiService).Show(this);

            // Dock sırası: son eklenen kenara ilk yerleşir.
            Controls.Add(lstDersler);
            // With the reverse rule, lblMesaj takes the bottom edge first and btnYoklama goes
            // above it. lblAciklama takes the top, lblKonum sits under it, and the list fills the
            // middle.
            Controls.Add(lblKonum);
            Controls.Add(lblAciklama);
            Controls.Add(btnYoklama);
            Controls.Add(lblMesaj);

            // The window is filled once at construction, from the settings and whatever the
            // service holds at that moment.
            Yenile();
        }

        /// <summary>
        /// Every label made here docks to the top and uses left-aligned Segoe UI.
        /// </summary>
        private static TekSatirEtiket Etiket(float punto, FontStyle stil, Color renk, int yukseklik)
        {
            return new TekSatirEtiket
            {
                Dock = DockStyle.Top,
                Height = yukseklik,
                Font = new Font("Segoe UI", punto, stil),
                ForeColor = renk,
                TextAlign = ContentAlignment.MiddleLeft
            };
        }

        public void Yenile()
        {
            var ayarlar = Settings.Default;
            // A blank or whitespace Description falls back to "Etkileşimli tahta".
            lblAciklama.Text = string.IsNullOrWhiteSpace(ayarlar.Description) ? "Etkileşimli tahta" : ayarlar.Description;
            // Only non-blank parts are joined. For example, Location "B Blok" with an empty Branch
            // gives just "B Blok", and both blank give an empty line.
            lblKonum.Text = string.Join(" · ", new[] { ayarlar.Location, ayarlar.Branch }
                .Where(p => !string.IsNullOrWhiteSpace(p)));

            // DersSaati does not override equality, so the marker in the loop compares references.
            // It matches only when the service returns the very same object that GununDersleri
            // lists.
            DersSaati simdiki = _dersSaatiService.SuAnkiVeyaYaklasanDers();
            // BeginUpdate and EndUpdate hold back repainting while the items are replaced.
            lstDersler.BeginUpdate();
            lstDersler.Items.Clear();
            foreach (DersSaati ders in _dersSaatiService.GununDersleri())
            {
                lstDersler.Items.Add(string.Format("{0} {1}. ders   {2} - {3}",
                    ders == simdiki ? "▶" : "   ", ders.DersSirasi, ders.Baslangic, ders.Bitis));
            }
            // An empty day gets one placeholder line, so the list is never blank.
            if (lstDersler.Items.Count == 0)
                lstDersler.Items.Add("Bugün için ders saati yok");
            lstDersler.EndUpdate();

            var zamanlama = _dersSaatiService.Zamanlama;
            // The button stays hidden while no schedule is loaded (Zamanlama null) and whenever
            // the loaded settings have attendance off.
            btnYoklama.Visible = zamanlama != null && zamanlama.Ayarlar.YoklamaAktif;
        }

        public void MesajGoster(string mesaj)
        {
            // null clears the line.
            lblMesaj.Text = mesaj ?? string.Empty;
        }
    }
}
