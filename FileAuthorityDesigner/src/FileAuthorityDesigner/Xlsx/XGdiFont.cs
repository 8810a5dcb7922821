/*
 * Draws and measures single-line text with GDI DrawTextW, reusing native font handles kept in
 * GdiFontCache. GdiText takes the HDC from a Graphics on first use, saves its state, clears
 * clipping and sets a transparent background. Each Draw then wraps its own clip, font and color
 * changes in SaveDC and RestoreDC. Release restores the state saved first and returns the HDC, so
 * a GdiText should be disposed before the Graphics is used again. The cache owns every HFont it
 * creates until Remove or Clear deletes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FileAuthorityDesigner.Xlsx
{
    /// <summary>
    /// Caches GDI font handles (HFont) per System.Drawing.Font instance.
    /// </summary>
    internal sealed class GdiFontCache
    {
        /// <summary>
        /// Owns the HFont handles; entries leave only through Remove or Clear, and both also delete
        /// the handle.
        /// </summary>
        private readonly Dictionary<Font, IntPtr> m_fonts = new Dictionary<Font, IntPtr>();

        /// <summary>
        /// Returns an HFont of the specified Font object, using the cache.
        /// </summary>
        public IntPtr Get(Font font)
        {
            IntPtr ptr;
            if (!this.m_fonts.TryGetValue(font, out ptr))
            {
                // Creates the handle once per Font key and reuses it afterwards; the handle stays
                // alive until Remove or Clear.
                ptr = font.ToHfont();  // Create new HFont from the Font object
                this.m_fonts.Add(font, ptr);
            }
            return ptr;
        }

        /// <summary>
        /// Deletes a HFont and removes an entry from the dictionary.
        /// </summary>
        public void Remove(Font font)
        {
            IntPtr hfont;
            if (this.m_fonts.TryGetValue(font, out hfont))
            {
                GdiText.DeleteObject(hfont);
                this.m_fonts.Remove(font);
            }
        }

        /// <summary>
        /// Clears all buffered HFonts.
        /// </summary>
        public void Clear()
        {
            foreach (IntPtr hfont in this.m_fonts.Values)
            {
                GdiText.DeleteObject(hfont);
            }
            this.m_fonts.Clear();
        }
    }

    /// <summary>
    /// Direct rendering text on DC with GDI P/Invoke.
    /// </summary>
    internal sealed class GdiText : IDisposable
    {
        /// <summary>
        /// GDI
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
        #region GDI(gdi32.dll)
        private const int TRANSPARENT = 1;
        private const int DT_SINGLELINE = 0x0020;
        private const int DT_NOPREFIX = 0x0800;
        private const int DT_CALCRECT = 0x0400;
        /// <summary>
        /// Keeps the low 16 bits of the caller's flags but clears DT_CALCRECT, so Draw always
        /// paints and never only measures.
        /// </summary>
        private const int DT_MASK = 0xFFFF & ~DT_CALCRECT;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int DrawTextW(IntPtr hdc, string lpchText, int cchText, ref RECT lprc, int format);
        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);
        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr h);
        [DllImport("gdi32.dll")]
        private static extern int SetTextColor(IntPtr hdc, int color);
        [DllImport("gdi32.dll")]
        private static extern int SetBkMode(IntPtr hdc, int mode);
        [DllImport("gdi32.dll")]
        private static extern int SaveDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        private static extern bool RestoreDC(IntPtr hdc, int nSavedDC);
        [DllImport("gdi32.dll")]
        private static extern int IntersectClipRect(IntPtr hdc, int left, int top, int right, int bottom);
        [DllImport("gdi32.dll")]
        private static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);
        #endregion

        /// <summary>
        /// gdi32 and user32 exist only on Windows; elsewhere the text is measured and drawn through
        /// TextRenderer, and no HDC or HFont is ever taken.
        /// </summary>
        private static readonly bool s_IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private readonly Graphics m_g;
        private readonly GdiFontCache m_fonts;
        private IntPtr m_hdc = IntPtr.Zero;
        /// <summary>
        /// Records the SaveDC level from when the HDC was first obtained; Release restores the DC
        /// to that level.
        /// </summary>
        private int m_nSaved;

        public GdiText(Graphics g, GdiFontCache fonts)
        {
            this.m_g = g;
            this.m_fonts = fonts;
        }

        /// <summary>
        /// Getting HDC by Graphics (only first time)
        /// </summary>
        private IntPtr Hdc
        {
            get
            {
                if (this.m_hdc == IntPtr.Zero)
                {
                    this.m_hdc = this.m_g.GetHdc();
                    // Saves before the clip reset and background mode below, so Release undoes
                    // them too.
                    this.m_nSaved = SaveDC(this.m_hdc);
                    SelectClipRgn(this.m_hdc, IntPtr.Zero);   // clear preexisting clip region
                    SetBkMode(this.m_hdc, TRANSPARENT);
                }
                return this.m_hdc;
            }
        }

        /// <summary>
        /// Clean up by returning DC in the using scope
        /// </summary>
        public void Release()
        {
            // Does nothing when no HDC is held, so a second call, or a call before any drawing,
            // has no effect.
            if (this.m_hdc != IntPtr.Zero)
            {
                RestoreDC(this.m_hdc, this.m_nSaved);
                this.m_g.ReleaseHdc(this.m_hdc);
                this.m_hdc = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Clean up by returning DC in the using scope
        /// </summary>
        public void Dispose()
        {
            this.Release();
        }

        /// <summary>
        /// Getting width of string.
        /// </summary>
        public int MeasureWidth(string strText, Font font)
        {
            if (!s_IsWindows)
                return TextRenderer.MeasureText(this.m_g, strText, font, Size.Empty, TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width;
            IntPtr hdc = this.Hdc;
            IntPtr hSelectedFont = SelectObject(hdc, this.m_fonts.Get(font));
            RECT rc = new RECT();
            // With DT_CALCRECT, DrawTextW only fills the rectangle with the text's extent and
            // paints nothing; rc starts at zero, so the width equals Right.
            DrawTextW(hdc, strText, strText.Length, ref rc, DT_CALCRECT | DT_SINGLELINE + DT_NOPREFIX);
            // Puts back the previously selected font so the DC isn't left holding the cached
            // handle.
            SelectObject(hdc, hSelectedFont);
            return rc.Right - rc.Left;
        }

        /// <summary>
        /// Drawing string.
        /// </summary>
        public void Draw(string strText, Font font, Rectangle bounds, Rectangle clip, Color color, TextFormatFlags flags)
        {
            if (!s_IsWindows)
            {
                // The clip replaces the Graphics' own clip for this text only, as on Windows.
                System.Drawing.Drawing2D.GraphicsState state = this.m_g.Save();
                try
                {
                    this.m_g.SetClip(clip);
                    TextRenderer.DrawText(this.m_g, strText, font, bounds, color, flags | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
                }
                finally
                {
                    this.m_g.Restore(state);
                }
                return;
            }
            IntPtr hdc = this.Hdc;
            // Saves per call so the clip intersection, font and color don't pile up across calls;
            // the restore in finally runs even if a call throws.
            int nSaved = SaveDC(hdc);
            try
            {
                // Intersects with the DC's clip, which the Hdc getter reset, so text stays inside
                // clip even when bounds reach further.
                IntersectClipRect(hdc, clip.Left, clip.Top, clip.Right, clip.Bottom);
                SelectObject(hdc, this.m_fonts.Get(font));
                SetTextColor(hdc, ColorTranslator.ToWin32(color));
                RECT rc = new RECT { Left = bounds.Left, Top = bounds.Top, Right = bounds.Right, Bottom = bounds.Bottom };
                DrawTextW(hdc, strText, strText.Length, ref rc, (int)flags & DT_MASK | DT_SINGLELINE | DT_NOPREFIX);
            }
            finally
            {
                RestoreDC(hdc, nSaved);
            }
        }
    }
}
