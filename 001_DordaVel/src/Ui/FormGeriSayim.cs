/*
 * The countdown window: small, borderless and topmost. A one-second timer asks the schedule
 * service for the countdown; with none the window hides, otherwise it shows the time left as
 * mm:ss under "Teneffüse kalan" or "Derse kalan".
 */
using DordaVel.Models;
using DordaVel.Services;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DordaVel.Ui
{
    /// <summary>
    /// The window shows the countdown when there is one and hides itself when there is none.
    /// </summary>
    public class FormGeriSayim : Form
    {
        private readonly DersSaatiService _dersSaatiService;
        /// <summary>
        /// The WinForms timer ticks on the UI thread, so Guncelle can set the labels directly
        /// without Invoke.
        /// </summary>
        private readonly Timer _zamanlayici = new Timer { Interval = 1000 };

        internal readonly Label lblBaslik;
        internal readonly Label lblKalan;

        public FormGeriSayim(DersSaatiService dersSaatiService)
        {
            _dersSaatiService = dersSaatiService;

            FormBorderStyle = FormBorderStyle.None;
            TopMost = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(220, 96);
            BackColor = Color.FromArgb(0x1D, 0x4E, 0xD8);
            Rectangle alan = Screen.PrimaryScreen.WorkingArea;
            // The position is worked out once, 16 px in from the work area's top-right corner. For
            // example, a work area 1920 wide gives x = 1920 − 220 − 16 = 1684.
            Location = new Point(alan.Right - Width - 16, alan.Top + 16);

            lblKalan = new Label { Dock = DockStyle.Fill, ForeColor = Color.White, Font = new Font("Segoe UI", 28f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter };
            lblBaslik = new Label { Dock = DockStyle.Top, Height = 28, ForeColor = Color.White, Font = new Font("Segoe UI", 11f), TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(lblKalan);
            // lblBaslik is added last, so it takes the top 28 px first and lblKalan fills what is
            // left below it.
            Controls.Add(lblBaslik);

            _zamanlayici.Tick += (s, e) => Guncelle();
            _zamanlayici.Start();
        }

        protected override bool ShowWithoutActivation
        {
            // Showing the window each second does not take focus from the program the user is
            // working in.
            get { return true; }
        }

        internal void Guncelle()
        {
            // The countdown is recomputed from the service on every tick. Nothing is cached in the
            // form.
            GeriSayimDurumu durum = _dersSaatiService.GeriSayimHesapla();
            if (durum == null)
            {
                Hide();
                return;
            }

            lblBaslik.Text = durum.Tur == GeriSayimTuru.TeneffuseGiriliyor ? "Teneffüse kalan" : "Derse kalan";
            // Minutes come from TotalMinutes cut to a whole number, so 1 h 15 min 30 s shows as
            // "75:30" and 4 min 7.6 s shows as "04:07".
            lblKalan.Text = string.Format("{0:00}:{1:00}", (int)durum.Kalan.TotalMinutes, durum.Kalan.Seconds);
            // Show is called only when the window is hidden, so a visible window is not shown
            // again each second.
            if (!Visible)
                Show();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the timer with the form stops the ticks that would otherwise keep calling
            // Guncelle.
            if (disposing)
                _zamanlayici.Dispose();
            base.Dispose(disposing);
        }
    }
}
