/*
 * The drawn controls of the attendance window. YuvarlakButon and YuvarlakPanel paint a rounded
 * rectangle filled with BackColor and bordered with KenarRengi (no border when Transparent); the
 * button centres its text in ForeColor and is dimmed when disabled. TekSatirEtiket is a label that
 * keeps to one line, cut with an ellipsis. PinGostergesi draws Hane dots, the first Dolu of them
 * in DoluRenk and the rest in BosRenk.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DordaVel.Ui
{
    internal static class YuvarlakCizim
    {
        /// <summary>
        /// Builds a closed rounded-rectangle path. The corner diameter is twice the radius, capped
        /// at the shorter side and never below 1. With a 100x30 area and radius 8 it is 16. With
        /// radius 20 it is min(40, 30) = 30, so the short ends become full half-circles.
        /// </summary>
        public static GraphicsPath Yol(Rectangle alan, int yaricap)
        {
            var yol = new GraphicsPath();
            int cap = Math.Max(1, Math.Min(yaricap * 2, Math.Min(alan.Width, alan.Height)));
            // The four arcs run clockwise from the top-left corner at 180, 270, 0 and 90 degrees.
            // GraphicsPath joins consecutive arcs with straight edges, and CloseFigure adds the
            // last edge back to the start.
            yol.AddArc(alan.X, alan.Y, cap, cap, 180, 90);
            yol.AddArc(alan.Right - cap, alan.Y, cap, cap, 270, 90);
            yol.AddArc(alan.Right - cap, alan.Bottom - cap, cap, cap, 0, 90);
            yol.AddArc(alan.X, alan.Bottom - cap, cap, cap, 90, 90);
            yol.CloseFigure();
            return yol;
        }

        /// <summary>Zemini üst kontrolün rengiyle siler, yuvarlak alanı doldurur ve kenarını çizer.</summary>
        public static void Ciz(Graphics g, Control kontrol, int yaricap, Color dolgu, Color kenar)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The corners outside the rounded path keep this colour, so they blend with the
            // parent; SystemColors.Control is used when the control has no parent yet.
            g.Clear(kontrol.Parent != null ? kontrol.Parent.BackColor : SystemColors.Control);
            // One pixel is taken off the width and height so the 1-pixel border on the right and
            // bottom edges stays inside the client area.
            var alan = new Rectangle(0, 0, kontrol.Width - 1, kontrol.Height - 1);
            using (var yol = Yol(alan, yaricap))
            using (var firca = new SolidBrush(dolgu))
            {
                g.FillPath(firca, yol);
                // The border is skipped only when the colour equals Color.Transparent, which is
                // the default of both controls.
                if (kenar != Color.Transparent)
                    using (var kalem = new Pen(kenar))
                        g.DrawPath(kalem, yol);
            }
        }
    }

    public class YuvarlakButon : Button
    {
        /// <summary>
        /// The Yaricap and KenarRengi setters call Invalidate, so a change is redrawn at once.
        /// </summary>
        private int _yaricap = 8;
        private Color _kenarRengi = Color.Transparent;

        public YuvarlakButon()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Cursor = Cursors.Hand;
            // UserPaint hands all drawing to OnPaint below, and the double-buffer flags keep the
            // full repaint from flickering. The flat style with a zero border keeps the base
            // button from adding its own frame.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }

        public int Yaricap { get { return _yaricap; } set { _yaricap = value; Invalidate(); } }
        public Color KenarRengi { get { return _kenarRengi; } set { _kenarRengi = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Pasifken renkler zemine doğru açılır.
            Color dolgu = Enabled ? BackColor : ControlPaint.Light(BackColor, 0.6f);
            // An alpha of 120 out of 255 fades the text toward the lightened fill.
            Color yazi = Enabled ? ForeColor : Color.FromArgb(120, ForeColor);
            YuvarlakCizim.Ciz(e.Graphics, this, Yaricap, dolgu, KenarRengi);
            // The text is centred in the whole client rectangle, kept to one line and cut with an
            // ellipsis when too wide.
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, yazi,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Repainting here makes the dimmed or normal colours show as soon as Enabled flips.
            Invalidate();
        }
    }

    public class YuvarlakPanel : Panel
    {
        private int _yaricap = 8;
        private Color _kenarRengi = Color.Transparent;

        public YuvarlakPanel()
        {
            // ResizeRedraw repaints the whole panel on resize, because the path depends on the
            // size.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int Yaricap { get { return _yaricap; } set { _yaricap = value; Invalidate(); } }
        public Color KenarRengi { get { return _kenarRengi; } set { _kenarRengi = value; Invalidate(); } }

        /// <summary>
        /// The shape is drawn as the background, so child controls paint on top of it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            YuvarlakCizim.Ciz(e.Graphics, this, Yaricap, BackColor, KenarRengi);
        }
    }

    public class TekSatirEtiket : Label
    {
        public TekSatirEtiket()
        {
            // With AutoSize off the width stays fixed, so long text is cut instead of growing the
            // label.
            AutoSize = false;
            AutoEllipsis = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // NoPrefix shows '&' literally instead of as an access-key marker.
            var bicim = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            // Left and Top are the zero flags, so only centre and right need a horizontal flag.
            // For example, MiddleRight ends as Right | VerticalCenter.
            switch (TextAlign)
            {
                case ContentAlignment.TopCenter: case ContentAlignment.MiddleCenter: case ContentAlignment.BottomCenter:
                    bicim |= TextFormatFlags.HorizontalCenter; break;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    bicim |= TextFormatFlags.Right; break;
            }
            switch (TextAlign)
            {
                case ContentAlignment.MiddleLeft: case ContentAlignment.MiddleCenter: case ContentAlignment.MiddleRight:
                    bicim |= TextFormatFlags.VerticalCenter; break;
                case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
                    bicim |= TextFormatFlags.Bottom; break;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, bicim);
        }
    }

    public class PinGostergesi : Control
    {
        private int _dolu;

        public PinGostergesi()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Only Dolu repaints when set; these properties take effect at the next repaint.
        /// </summary>
        public int Hane { get; set; } = 6;
        public int NoktaCapi { get; set; } = 14;
        public int Aralik { get; set; } = 16;
        public Color DoluRenk { get; set; } = Color.RoyalBlue;
        public Color BosRenk { get; set; } = Color.LightGray;

        public int Dolu
        {
            get { return _dolu; }
            set { _dolu = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // With the defaults, 6 dots of 14 and 5 gaps of 16 give 84 + 80 = 164. In a 200-wide
            // control the row starts at x = 18.
            int genislik = Hane * NoktaCapi + (Hane - 1) * Aralik;
            int x = (Width - genislik) / 2;
            int y = (Height - NoktaCapi) / 2;
            for (int i = 0; i < Hane; i++)
            {
                // The first Dolu dots are filled, so Dolu of 0 or less fills none and Dolu of Hane
                // or more fills all.
                using (var firca = new SolidBrush(i < Dolu ? DoluRenk : BosRenk))
                    e.Graphics.FillEllipse(firca, x + i * (NoktaCapi + Aralik), y, NoktaCapi, NoktaCapi);
            }
        }
    }
}
