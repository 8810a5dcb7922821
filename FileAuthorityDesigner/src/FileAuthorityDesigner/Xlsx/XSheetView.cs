/*
 * Draws the active sheet of a workbook as a read-only grid and handles selection, scrolling, zoom,
 * links, copying, column filters and sheet tabs. Each sheet keeps a SheetState with its scroll
 * position, selection, filters and measured column widths. State() creates that state and measures
 * it again whenever RefreshView has cleared ColumnPx. MakeLayout turns the current state into
 * on-screen row and column spans, which painting, hit testing, scroll bars and key handling all
 * share. Workbook reads run under SyncRoot through Lock, LockWait or the TryEnter in OnPaint. When
 * the lock is busy, m_retryTimer repeats the update, and painting shows the last buffered frame.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.Xlsx
{
    /// <summary>
    /// ワークシートを Excel 風にグリッド表示する読み取り専用のコントロール。
    /// 列ヘッダ・行ヘッダ・枠線・セル内容・罫線を描画し、フリーズペイン、
    /// 行の高さ・列の幅、ズーム、ハイパーリンク、列フィルタ、シートタブをサポートする。
    /// </summary>
    public class XSheetView : Control
    {
        /// <summary>
        /// Null until SetWorkbook receives a workbook; every public entry point and input handler
        /// returns early while it is null.
        /// </summary>
        XWorkbook m_workbook;
        /// <summary>
        /// Set only inside the lock in SetWorkbook and passed to every GetCellFormat call;
        /// MeasureDefaultFont does nothing while it is still null.
        /// </summary>
        XColorResolver m_colors;
        /// <summary>
        /// Index into Sheets. It can point past the end of a shorter workbook, so ActiveSheet
        /// clamps it to the last sheet instead of trusting it.
        /// </summary>
        int m_nSheet;

        /// <summary>描画とデータ更新で共有するロックオブジェクト（null ならロックしない）。</summary>
        public object SyncRoot;

        /// <summary>
        /// The off-screen frame of the last successful paint. It is kept so a paint that cannot get
        /// the lock can show it again, and it is reallocated only when the client size changes.
        /// </summary>
        BufferedGraphics m_lastFrame;

        /// <summary>
        /// Upper limit on rows times columns for one copy. The product is computed as long, so a
        /// selection such as 100000 rows by 16384 columns is refused rather than overflowing int.
        /// </summary>
        const int MAX_COPY_CELLS = 2000000;
        /// <summary>
        /// Length of every per-column array in SheetState; column loops stop below it, so column
        /// indexes from the sheet are clamped to 0..16383.
        /// </summary>
        const int MAX_COLUMNS = 16384;
        /// <summary>
        /// Caps RowLimit and bounds the scroll-row loop in MakeLayout, which otherwise stops only
        /// at the grid's bottom edge.
        /// </summary>
        const int MAX_ROWS = 100000000;

        /// <summary>
        /// Built lazily by HeaderFont for the zoom stored in m_fHeaderFontZoom and replaced when
        /// the zoom changes.
        /// </summary>
        Font m_headerFont;
        float m_fHeaderFontZoom;

        /// <summary>
        /// True while UpdateScrollBars writes Minimum, Maximum and Value; both Scroll handlers
        /// return at once while it is set, so they never copy a half-updated bar back into the
        /// state.
        /// </summary>
        bool m_IsUpdatingScrollBars;

        bool m_IsDragging;
        /// <summary>
        /// Set on mouse down and read by OnMouseMove: a column-header drag changes only the
        /// selected column, a row-header drag only the row, and a cell drag both.
        /// </summary>
        int m_nDragKind;   // 0=セル 1=列ヘッダ 2=行ヘッダ
        /// <summary>
        /// Press position, compared with SystemInformation.DragSize to decide whether the press
        /// became a drag that cancels the pending link.
        /// </summary>
        Point m_mouseDown;
        /// <summary>
        /// Link target under a plain left press; OnMouseUp follows it unless OnMouseMove has
        /// cleared it after the pointer moved too far.
        /// </summary>
        string m_strPendingLink;

        /// <summary>
        /// Created on the first right-click and reused afterwards.
        /// </summary>
        ContextMenuStrip m_cellMenu;

        /// <summary>
        /// Stands for an empty cell in filter value sets and is also handed to the filter popup, so
        /// blank cells can be chosen like any other value.
        /// </summary>
        const string FILTER_BLANK = "\x01(blank)";

        /// <summary>セルの編集を開くときの要求。</summary>
        public event EventHandler<XCellEventArgs> CellEditRequested;

        /// <summary>
        /// Header hits arrive as negative indexes and are dropped here; the handler is copied to a
        /// local so an unsubscribe between the check and the call cannot leave a null delegate.
        /// </summary>
        void RaiseCellEditRequested(int nRow, int nColumn)
        {
            var handler = CellEditRequested;
            var sheet = ActiveSheet;
            if (handler == null || sheet == null || nRow < 0 || nColumn < 0) return;
            handler(this, new XCellEventArgs(sheet, nRow, nColumn));
        }

        // 子コントロール（数式バー・スクロールバー）と再描画用のタイマー
        readonly Panel m_formulaBar = new Panel();
        readonly TextBox m_textBoxAddress = new TextBox();
        readonly TextBox m_textBoxValue = new TextBox();
        readonly VScrollBar m_vScroll = new VScrollBar();
        readonly HScrollBar m_hScroll = new HScrollBar();
        /// <summary>
        /// Used as a one-shot: the Tick handler stops it before refreshing, so each Start yields
        /// one refresh of scroll bars, formula bar and paint.
        /// </summary>
        readonly Timer m_retryTimer = new Timer();

        /// <summary>シート表示状態（スクロール位置・選択範囲・測定結果）。シートごとに保持する。</summary>
        sealed class SheetState
        {
            public int TopRow;            // 先頭に表示するスクロール領域のシート行
            public int LeftColumn;        // 先頭に表示するスクロール領域のシート列
            public int ActiveRow, ActiveColumn;   // 選択セル
            public int AnchorRow, AnchorColumn;   // 範囲選択の固定側
            public int RowLimit;          // シート行数（空白部分を含む）
            public int ColumnLimit;       // シート列数（空白部分を含む）
            public int LastRow;           // データのある最終行（無ければ -1）
            public int LastColumn;        // データのある最終列（無ければ -1）
            public int[] ColumnPx;        // 列ごとの幅（ピクセル。非表示は 0）
            public long[] ColumnPrefix;   // 列の累積ピクセル（添字 i は列 0..i-1 の幅の合計）
            public int[] ColumnStyle;     // 列ごとのスタイル
            public Dictionary<long, string> Links;   // ハイパーリンクのあるセル ((row << 16) | column)
            /// <summary>
            /// Column index mapped to the set of display texts allowed in that column; a column
            /// missing from the dictionary is not filtered. Measure never replaces this dictionary,
            /// so filters survive RefreshView and zoom changes.
            /// </summary>
            public readonly Dictionary<int, HashSet<string>> Filters = new Dictionary<int, HashSet<string>>();
            /// <summary>
            /// Null when no filter applies. The array ends at the last filtered row, and
            /// IsFilterHidden treats every row past its end as visible.
            /// </summary>
            public bool[] FilterHidden;   // 絞込みで非表示の行
        }

        /// <summary>表示中の行または列の位置と大きさ。</summary>
        struct Span
        {
            /// <summary>
            /// Sheet row or column index of the span.
            /// </summary>
            public int Index;
            /// <summary>
            /// Pixel coordinate of the span's first pixel in control coordinates, including the
            /// header offset.
            /// </summary>
            public int Start;
            public int Size;

            public Span(int nIndex, int nStart, int nSize)
            {
                Index = nIndex;
                Start = nStart;
                Size = nSize;
            }
        }

        /// <summary>1 回の描画・判定に使う画面上の配置。</summary>
        sealed class ViewLayout
        {
            public XSheet Sheet;
            public SheetState State;
            public Rectangle Grid;
            public int RowHeaderWidth;
            public int HeaderHeight;
            /// <summary>
            /// X coordinate where the scrolling columns begin; equal to the header's right edge
            /// when no columns are frozen.
            /// </summary>
            public int FrozenRight;
            public int FrozenBottom;
            /// <summary>
            /// Count of scroll-area rows that fit completely; a partly visible last row is drawn
            /// but not counted. UpdateScrollBars and PageUp/PageDown use it as the page size.
            /// </summary>
            public int ScrollRows;
            public int ScrollColumns;
            public readonly List<Span> Rows = new List<Span>();
            public readonly List<Span> Columns = new List<Span>();

            public long ColumnX(int nColumn)
            {
                if (nColumn < Sheet.FreezeColumns) return Grid.Left + RowHeaderWidth + State.ColumnPrefix[nColumn];
                return FrozenRight + (State.ColumnPrefix[nColumn] - State.ColumnPrefix[State.LeftColumn]);
            }
        }

        /// <summary>
        /// Keyed by sheet object, so each sheet keeps its own scroll, selection and filters while
        /// the user switches tabs; SetWorkbook clears it.
        /// </summary>
        readonly Dictionary<XSheet, SheetState> m_states = new Dictionary<XSheet, SheetState>();

        /// <summary>
        /// Multiplies every pixel size; SetZoom keeps it between 0.1 and 4.0.
        /// </summary>
        float m_fZoom = 1.0f;
        /// <summary>
        /// Taken from the control's Graphics when the handle is created; 96 is used until then.
        /// </summary>
        float m_fDpi = 96f;
        /// <summary>
        /// Width in pixels of the widest digit in the workbook's default font; column widths in
        /// characters are converted with it. It stays at 7 until MeasureDefaultFont runs.
        /// </summary>
        int m_nMaxDigitWidth = 7;
        readonly BufferedGraphicsContext m_bufferContext = new BufferedGraphicsContext();
        Size m_lastFrameSize = Size.Empty;

        /// <summary>
        /// Fonts that this class disposes are removed from this cache first, as HeaderFont and
        /// CellFont do; it is cleared on workbook change and on Dispose.
        /// </summary>
        readonly GdiFontCache m_gdiFonts = new GdiFontCache();
        /// <summary>
        /// One entry per cell format. The entry survives zoom changes and only its Font is rebuilt,
        /// so the same format object always maps to one Font for the current zoom.
        /// </summary>
        readonly Dictionary<XCellFormat, CellFontEntry> m_cellFonts = new Dictionary<XCellFormat, CellFontEntry>();

        sealed class CellFontEntry
        {
            /// <summary>
            /// Font built for the zoom held in Scale; CellFont replaces it when the two differ.
            /// </summary>
            public Font Font;
            public float Scale;
        }

        /// <summary>
        /// Tab rectangles from the last DrawTabs call; mouse clicks are tested against what was
        /// last painted, not against a fresh layout.
        /// </summary>
        readonly List<KeyValuePair<int, Rectangle>> m_tabRects = new List<KeyValuePair<int, Rectangle>>();
        /// <summary>
        /// Filter button rectangles from the last paint, keyed by sheet column; DrawFilterButtons
        /// rebuilds the list each time.
        /// </summary>
        readonly List<KeyValuePair<int, Rectangle>> m_filterButtons = new List<KeyValuePair<int, Rectangle>>();

        static readonly Color COLOR_GRID = Color.FromArgb(212, 212, 212);
        static readonly Color COLOR_HEADER = Color.FromArgb(240, 240, 240);
        static readonly Color COLOR_HEADER_SELECTED = Color.FromArgb(210, 210, 210);
        static readonly Color COLOR_HEADER_LINE = Color.FromArgb(171, 171, 171);
        /// <summary>
        /// Alpha 50 lets cell fills and text stay visible under the selection shading.
        /// </summary>
        static readonly Color COLOR_SELECTION = Color.FromArgb(50, 33, 115, 70);
        static readonly Color COLOR_ACTIVE = Color.FromArgb(33, 115, 70);
        static readonly Color COLOR_FREEZE = Color.FromArgb(128, 128, 128);

        public XSheetView()
        {
            // Selectable plus TabStop lets the grid take focus and keyboard input; painting goes
            // through its own buffer in OnPaint.
            SetStyle(
                ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer,
                true);
            TabStop = true;
            BackColor = Color.White;

            // 数式バー：左にセル参照、右にセルの値を表示する（読み取り専用）。
            m_textBoxAddress.ReadOnly = true;
            m_textBoxAddress.BorderStyle = BorderStyle.FixedSingle;
            m_textBoxAddress.TextAlign = HorizontalAlignment.Center;
            m_textBoxAddress.BackColor = Color.White;

            m_textBoxValue.ReadOnly = true;
            m_textBoxValue.BorderStyle = BorderStyle.FixedSingle;
            m_textBoxValue.BackColor = Color.White;

            // Both boxes are placed later by LayoutFormulaBar, which runs on every panel resize
            // and after the handle is created.
            m_formulaBar.Controls.Add(m_textBoxValue);
            m_formulaBar.Controls.Add(m_textBoxAddress);
            m_formulaBar.Resize += (s, e) => LayoutFormulaBar();
            Controls.Add(m_formulaBar);
            Controls.Add(m_vScroll);
            Controls.Add(m_hScroll);

            m_vScroll.Scroll += VScroll_Scroll;
            m_hScroll.Scroll += HScroll_Scroll;
            m_vScroll.TabStop = false;
            m_hScroll.TabStop = false;

            m_retryTimer.Interval = 100;
            m_retryTimer.Tick += (s, e) =>
            {
                m_retryTimer.Stop();
                UpdateScrollBars();
                UpdateFormulaBar();
                Invalidate();
            };
        }

        /// <summary>
        /// Frame buffers and the timer are released only on explicit disposal, but the font cache
        /// is cleared on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_retryTimer.Dispose();
                if (m_lastFrame != null) { m_lastFrame.Dispose(); m_lastFrame = null; }
                m_bufferContext.Dispose();
            }
            m_gdiFonts.Clear();
            base.Dispose(disposing);
        }

        public XWorkbook Workbook { get { return m_workbook; } }

        /// <summary>
        /// Resets every per-workbook cache before taking the lock, because sheet states, measured
        /// widths and fonts all belong to the previous workbook. LockWait blocks rather than giving
        /// up, so the colors, the sheet index and the digit width are always set before RefreshView
        /// runs.
        /// </summary>
        public void SetWorkbook(XWorkbook workbook)
        {
            m_workbook = workbook;
            m_states.Clear();
            // ブックが変わるとフォントのキャッシュは使えないので捨てる
            m_gdiFonts.Clear();
            // Formats of the old workbook may still be keys here; dropping them lets their entries
            // be rebuilt from the new workbook's formats.
            m_cellFonts.Clear();
            m_nSheet = 0;
            m_colors = null;
            if (workbook != null)
            {
                // 色の解決・表示シート・既定フォントの測定はロック内でまとめて確定する
                LockWait(delegate
                {
                    m_colors = workbook.Colors;
                    // IndexOf returns -1 when the active sheet is not in the list; the following
                    // Math.Max turns that into the first sheet.
                    int nIndex = workbook.ActiveSheet != null ? workbook.Sheets.IndexOf(workbook.ActiveSheet) : 0;
                    m_nSheet = Math.Max(0, nIndex);
                    MeasureDefaultFont();
                });
            }
            // Runs outside the lock, so its own Lock calls may find the lock busy and fall back to
            // the retry timer.
            RefreshView();
        }

        /// <summary>シートの内容を読み直して表示を更新する。</summary>
        public void RefreshView()
        {
            // Clearing ColumnPx makes the next State() call measure again, while scroll position,
            // selection and filters are kept.
            foreach (SheetState state in m_states.Values) state.ColumnPx = null;
            UpdateScrollBars();
            UpdateFormulaBar();
            Invalidate();
        }

        public XSheet ActiveSheet
        {
            get
            {
                // Null when there is no workbook or no sheets; every caller treats null as an
                // empty view.
                if (m_workbook == null || m_workbook.Sheets.Count == 0) return null;
                return m_workbook.Sheets[Math.Min(m_nSheet, m_workbook.Sheets.Count - 1)];
            }
        }

        /// <summary>表示するシートを切り替える。</summary>
        public void SelectSheet(int nSheet)
        {
            // Out-of-range requests are ignored, so Ctrl+PageUp on the first sheet and
            // Ctrl+PageDown on the last do nothing.
            if (m_workbook == null || nSheet < 0 || nSheet >= m_workbook.Sheets.Count) return;
            if (nSheet == m_nSheet) return;
            m_nSheet = nSheet;
            UpdateScrollBars();
            UpdateFormulaBar();
            Invalidate();
        }

        // ---- 状態のロック（50 ms 待って取れなければタイマーで後から更新する）----

        bool Lock(Action action)
        {
            // SyncRoot is read once so the same object is entered and exited even if the field
            // changes while the action runs.
            var syncRoot = SyncRoot;
            if (syncRoot == null)
            {
                action();
                return true;
            }
            // Gives up after 50 ms and does not run the action; callers must check the result
            // before using anything the action would have assigned.
            if (!System.Threading.Monitor.TryEnter(syncRoot, 50))
            {
                // 取れなかったときはタイマーで表示の更新をやり直す
                m_retryTimer.Start();
                return false;
            }
            try { action(); }
            finally { System.Threading.Monitor.Exit(syncRoot); }
            return true;
        }

        /// <summary>
        /// Waits without a timeout; used where the assigned values must exist afterwards, such as
        /// in SetWorkbook.
        /// </summary>
        void LockWait(Action action)
        {
            var syncRoot = SyncRoot;
            if (syncRoot == null)
            {
                action();
                return;
            }
            // The same thread may enter again, so Lock and LockWait can be nested inside each
            // other.
            System.Threading.Monitor.Enter(syncRoot);
            try { action(); }
            finally { System.Threading.Monitor.Exit(syncRoot); }
        }

        // ---- 寸法 ----

        int FormulaBarHeight { get { return m_textBoxValue.PreferredHeight + 6; } }
        int ScrollBarHeight { get { return SystemInformation.HorizontalScrollBarHeight; } }
        int ScrollBarWidth { get { return SystemInformation.VerticalScrollBarWidth; } }

        /// <summary>列ヘッダの高さ（ピクセル）。</summary>
        int HeaderHeight
        {
            // 20 pixels at 96 dpi and zoom 1, scaled by both and never below 12; at 144 dpi and
            // zoom 0.5 it is round(15) = 15.
            get { return Math.Max(12, (int)Math.Round(20 * m_fDpi / 96 * m_fZoom)); }
        }

        /// <summary>行ヘッダの幅（ピクセル）。</summary>
        int RowHeaderWidth(SheetState state)
        {
            // 行番号の桁数をヘッダのフォントで測る
            return TextRenderer.MeasureText(new string('9', Math.Max(3, state.RowLimit.ToString(CultureInfo.InvariantCulture).Length)), HeaderFont, Size.Empty, TextFormatFlags.NoPadding).Width + (int)Math.Round(10 * m_fDpi / 96);
        }

        /// <summary>
        /// Rebuilt whenever the zoom differs from m_fHeaderFontZoom; 9 points times the zoom, at
        /// least 6 points, so zoom 0.5 gives 6 rather than 4.5.
        /// </summary>
        Font HeaderFont
        {
            get
            {
                if (m_headerFont == null || m_fHeaderFontZoom != m_fZoom)
                {
                    if (m_headerFont != null)
                    {
                        // Removed from the GDI font cache before disposal, so the cache keeps no
                        // entry for a disposed font.
                        m_gdiFonts.Remove(m_headerFont);
                        m_headerFont.Dispose();
                    }
                    m_headerFont = new Font(Font.FontFamily, Math.Max(6f, 9f * m_fZoom));
                    m_fHeaderFontZoom = m_fZoom;
                }
                return m_headerFont;
            }
        }

        /// <summary>
        /// Area below the formula bar, left of the vertical scroll bar and above the bottom strip;
        /// it contains both headers and the cells.
        /// </summary>
        Rectangle GridBounds
        {
            get
            {
                int nFormulaBarHeight = FormulaBarHeight;
                return new Rectangle(0, nFormulaBarHeight, Math.Max(0, ClientSize.Width - ScrollBarWidth), Math.Max(0, ClientSize.Height - nFormulaBarHeight - ScrollBarHeight));
            }
        }

        /// <summary>
        /// Half the width left of the vertical scroll bar, at least 80 pixels, in the bottom strip
        /// shared with the horizontal scroll bar.
        /// </summary>
        Rectangle TabBounds
        {
            get
            {
                int nWidth = Math.Max(80, (ClientSize.Width - ScrollBarWidth) / 2);
                return new Rectangle(0, ClientSize.Height - ScrollBarHeight, nWidth, ScrollBarHeight);
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // The horizontal bar takes the rest of the bottom strip to the right of the tab area,
            // and the vertical bar spans from the formula bar down to that strip.
            m_formulaBar.SetBounds(0, 0, ClientSize.Width, FormulaBarHeight);
            var tabBounds = TabBounds;
            // シートタブは下の左端に寄せ、横スクロールバーと横並びに置く。
            m_hScroll.SetBounds(tabBounds.Right, ClientSize.Height - ScrollBarHeight, Math.Max(0, ClientSize.Width - ScrollBarWidth - tabBounds.Right), ScrollBarHeight);
            m_vScroll.SetBounds(ClientSize.Width - ScrollBarWidth, FormulaBarHeight, ScrollBarWidth, Math.Max(0, ClientSize.Height - FormulaBarHeight - ScrollBarHeight));
            UpdateScrollBars();
        }

        /// <summary>
        /// The address box is 90 pixels wide at 96 dpi; the value box takes the remaining width
        /// after a 6-pixel gap.
        /// </summary>
        void LayoutFormulaBar()
        {
            // セル参照と値は一行に並べ、バーの高さの中央に置く
            int nRowHeight = m_textBoxValue.PreferredHeight;
            // Centers the one-line boxes vertically inside the panel; a panel shorter than a box
            // gets 0.
            int nTop = Math.Max(0, (m_formulaBar.Height - nRowHeight) / 2);
            int nAddressWidth = (int)Math.Round(90 * m_fDpi / 96);
            m_textBoxAddress.SetBounds(2, nTop, nAddressWidth, nRowHeight);
            m_textBoxValue.SetBounds(nAddressWidth + 6, nTop, Math.Max(0, m_formulaBar.Width - nAddressWidth - 8), nRowHeight);
        }

        /// <summary>
        /// DPI is known only once a handle exists, so the digit width and the formula bar layout
        /// are recomputed here with the real value.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            using (var g = CreateGraphics())
            {
                m_fDpi = g.DpiX;
            }
            MeasureDefaultFont();
            LayoutFormulaBar();
            RefreshView();
        }

        /// <summary>既定のセル書式のフォントで数字 1 文字の最大幅を測る（列幅の換算に使う）。</summary>
        void MeasureDefaultFont()
        {
            // Style 0 is the workbook's default cell format, and its font sets the character width
            // unit.
            if (m_workbook == null || m_colors == null) return;
            var format = m_workbook.Styles.GetCellFormat(0, m_colors);
            using (var font = new Font(format.FontName, format.FontSize, FontStyle.Regular, GraphicsUnit.Point))
            {
                // Starts at 1 so a font whose digits measure 0 still gives a positive width.
                double dMax = 1;
                for (char c = '0'; c <= '9'; c++)
                {
                    // 10 文字と 1 文字の差から余白を除いた 1 文字分の幅を求める
                    int nOne = TextRenderer.MeasureText(c.ToString(), font, Size.Empty, TextFormatFlags.NoPadding).Width;
                    // Example: '0' measures 8 and ten zeros measure 71, giving (71 - 8) / 9 = 7.
                    // Padding that appears once per string cancels out in the difference.
                    int nTen = TextRenderer.MeasureText(new string(c, 10), font, Size.Empty, TextFormatFlags.NoPadding).Width;
                    dMax = Math.Max(dMax, (nTen - nOne) / 9.0);
                }
                // The widest digit wins and is rounded to whole pixels, at least 1, because
                // Measure divides by it.
                m_nMaxDigitWidth = Math.Max(1, (int)Math.Round(dMax));
            }
        }

        /// <summary>シートの表示状態を返す。無ければ作り、未測定なら測定する。</summary>
        SheetState State(XSheet sheet)
        {
            // Creates the state on first use and measures it when ColumnPx is null, so every
            // caller gets complete arrays.
            SheetState state;
            if (!m_states.TryGetValue(sheet, out state))
            {
                state = new SheetState();
                // Starts at the sheet's saved scroll position but never inside the frozen rows,
                // because frozen rows are always drawn separately above the scrolling part.
                state.TopRow = Math.Max(sheet.FreezeRows, sheet.WindowInfo.ScrollRow);
                state.LeftColumn = Math.Max(sheet.FreezeColumns, sheet.WindowInfo.ScrollColumn);
                // Active cell and anchor start at the first cell outside the frozen panes.
                state.ActiveRow = state.AnchorRow = sheet.FreezeRows;
                state.ActiveColumn = state.AnchorColumn = sheet.FreezeColumns;
                m_states.Add(sheet, state);
            }
            if (state.ColumnPx == null) Measure(sheet, state);
            return state;
        }

        /// <summary>データの範囲・列幅・列スタイル・ハイパーリンクを求め直す。</summary>
        void Measure(XSheet sheet, SheetState state)
        {
            // Scans every stored row; the last cell of each row gives that row's rightmost column,
            // and a sheet with no cells leaves both values at -1.
            int nLastRow = -1, nLastColumn = -1;
            for (int nRow = 0; nRow < sheet.RowCount; nRow++)
            {
                var row = sheet.GetRow(nRow);
                if (row == null || row.Count == 0) continue;
                nLastRow = nRow;
                // Uses the column of the row's last stored cell as that row's rightmost column.
                nLastColumn = Math.Max(nLastColumn, row.ColumnAt(row.Count - 1));
            }
            state.LastRow = nLastRow;
            state.LastColumn = nLastColumn;
            // データの後ろにも空白の行・列をスクロールできるだけ残す
            state.RowLimit = Math.Min(MAX_ROWS, Math.Max(nLastRow + 1, sheet.FreezeRows + 1) + 100);
            // Same idea with 26 blank columns: an empty sheet without frozen columns gives 27.
            state.ColumnLimit = Math.Min(MAX_COLUMNS, Math.Max(nLastColumn + 1, sheet.FreezeColumns + 1) + 26);

            // 列幅（文字数単位）。指定の無い列は既定の幅
            double dDefaultWidth = 8.43 + 5.0 / m_nMaxDigitWidth;
            // The arrays always cover all 16384 columns, so ColumnPrefix can be indexed for any
            // column without a bounds check against the data.
            var widths = new double[MAX_COLUMNS];
            var styles = new int[MAX_COLUMNS];
            var hiddens = new bool[MAX_COLUMNS];
            for (int i = 0; i < MAX_COLUMNS; i++)
            {
                widths[i] = dDefaultWidth;
                styles[i] = -1;
            }
            foreach (XColumn column in sheet.Columns)
            {
                // Ranges are clipped to the arrays, and a later range overwrites an earlier one
                // for shared columns; a width of 0 keeps the default width but still applies style
                // and hidden flag.
                for (int i = Math.Max(0, column.Min); i <= Math.Min(MAX_COLUMNS - 1, column.Max); i++)
                {
                    if (column.Width > 0) widths[i] = column.Width;
                    styles[i] = column.Style;
                    hiddens[i] = column.Hidden;
                }
            }

            state.ColumnPx = new int[MAX_COLUMNS];
            state.ColumnPrefix = new long[MAX_COLUMNS + 1];
            // Converts 96-dpi pixels to device pixels and applies the zoom in one factor.
            double dScale = m_fDpi / 96.0 * m_fZoom;
            for (int i = 0; i < MAX_COLUMNS; i++)
            {
                int nPx = 0;
                if (!hiddens[i])
                {
                    // 文字数単位の列幅をピクセルに換算する（ECMA-376 の式）
                    double dPx = Math.Truncate((256 * widths[i] + Math.Truncate(128.0 / m_nMaxDigitWidth)) / 256 * m_nMaxDigitWidth);
                    // Example with digit width 7: the default width is 8.43 + 5 / 7 ≈ 9.14
                    // characters, trunc((256 × 9.14 + 18) / 256 × 7) = 64 pixels, then 64 × scale
                    // rounded. Hidden columns stay 0.
                    nPx = Math.Max(0, (int)Math.Round(dPx * dScale));
                }
                state.ColumnPx[i] = nPx;
                // Running sum, so the width of columns a..b-1 is ColumnPrefix[b] -
                // ColumnPrefix[a]; the long type keeps 16384 wide columns from overflowing.
                state.ColumnPrefix[i + 1] = state.ColumnPrefix[i] + nPx;
            }
            state.ColumnStyle = styles;

            // Rebuilt from the sheet on every measurement; two links on one cell leave the later
            // one.
            state.Links = new Dictionary<long, string>();
            foreach (XHyperlink link in sheet.Hyperlinks) state.Links[Key(link.Row, link.Column)] = link.Location;

            // Runs after LastRow is set, because the filter range is cut at the data's last row.
            ApplyFilters(sheet, state);
            // Limits may have shrunk since the last measurement, so every stored position is
            // pulled back inside them; scroll positions also stay outside the frozen panes.
            state.TopRow = Clamp(state.TopRow, sheet.FreezeRows, state.RowLimit - 1);
            state.LeftColumn = Clamp(state.LeftColumn, sheet.FreezeColumns, state.ColumnLimit - 1);
            state.ActiveRow = Clamp(state.ActiveRow, 0, state.RowLimit - 1);
            state.ActiveColumn = Clamp(state.ActiveColumn, 0, state.ColumnLimit - 1);
            state.AnchorRow = Clamp(state.AnchorRow, 0, state.RowLimit - 1);
            state.AnchorColumn = Clamp(state.AnchorColumn, 0, state.ColumnLimit - 1);
        }

        /// <summary>
        /// Row in the bits above 16 and column in the low 16 bits; columns stay below 16384, so
        /// keys never overlap. Example: row 3, column 2 gives 196610.
        /// </summary>
        static long Key(int nRow, int nColumn) { return (long)nRow << 16 | (uint)nColumn; }

        static int Clamp(int n, int nMin, int nMax)
        {
            // An empty range collapses to its minimum, so Clamp(5, 3, 1) returns 3 instead of a
            // value below nMin.
            if (nMax < nMin) nMax = nMin;
            return Math.Max(nMin, Math.Min(nMax, n));
        }

        /// <summary>行の高さ（ピクセル）。絞込みで非表示の行は 0。</summary>
        int RowPx(XSheet sheet, int nRow)
        {
            SheetState state;
            // Reads the state without creating it, so no measurement starts from inside a
            // measurement; rows hidden by a filter take no space.
            if (m_states.TryGetValue(sheet, out state) && IsFilterHidden(state, nRow)) return 0;
            var row = sheet.GetRow(nRow);
            // A stored row height of 0 or more wins over the sheet default; a negative height
            // means the row has none of its own.
            double dHeight = row != null && row.Height >= 0 ? row.Height : sheet.DefaultRowHeight;
            if (dHeight <= 0) return 0;
            // Heights are points: 15 pt at 96 dpi and zoom 1 gives 20 pixels. Any positive height
            // stays at least 1 pixel, and 0 hides the row.
            return Math.Max(1, (int)Math.Round(dHeight * m_fDpi / 72.0 * m_fZoom));
        }

        /// <summary>現在のスクロール位置で画面に並ぶ行・列の配置を求める。</summary>
        ViewLayout MakeLayout()
        {
            // Every caller runs this under the lock or inside OnPaint's lock, because it reads
            // sheet rows and creates state.
            var sheet = ActiveSheet;
            if (sheet == null) return null;
            var layout = new ViewLayout();
            layout.Sheet = sheet;
            layout.State = State(sheet);
            layout.Grid = GridBounds;
            layout.RowHeaderWidth = RowHeaderWidth(layout.State);
            layout.HeaderHeight = HeaderHeight;
            var state = layout.State;

            // 固定列、続いてスクロール領域の列
            int x = layout.Grid.Left + layout.RowHeaderWidth;
            // Zero-width frozen columns get no span but still add 0, so FrozenRight is the sum of
            // the frozen widths.
            for (int nColumn = 0; nColumn < sheet.FreezeColumns && nColumn < MAX_COLUMNS; nColumn++)
            {
                if (state.ColumnPx[nColumn] > 0) layout.Columns.Add(new Span(nColumn, x, state.ColumnPx[nColumn]));
                x += state.ColumnPx[nColumn];
            }
            layout.FrozenRight = x;
            // Adds scroll columns from LeftColumn until the right edge is passed; the partly
            // visible last column is added but not counted in ScrollColumns.
            for (int nColumn = state.LeftColumn; nColumn < MAX_COLUMNS && x < layout.Grid.Right; nColumn++)
            {
                int nPx = state.ColumnPx[nColumn];
                if (nPx > 0)
                {
                    layout.Columns.Add(new Span(nColumn, x, nPx));
                    if (x + nPx <= layout.Grid.Right) layout.ScrollColumns++;
                }
                x += nPx;
            }

            // 固定行、続いてスクロール領域の行
            int y = layout.Grid.Top + layout.HeaderHeight;
            // Frozen rows always come first, starting under the column header, whatever TopRow is.
            for (int nRow = 0; nRow < sheet.FreezeRows; nRow++)
            {
                int nPx = RowPx(sheet, nRow);
                if (nPx > 0) layout.Rows.Add(new Span(nRow, y, nPx));
                y += nPx;
            }
            layout.FrozenBottom = y;
            // Bounded by MAX_ROWS rather than RowLimit, so rows past the limit are laid out as
            // blank rows when the window is tall.
            for (int nRow = state.TopRow; nRow < MAX_ROWS && y < layout.Grid.Bottom; nRow++)
            {
                int nPx = RowPx(sheet, nRow);
                if (nPx > 0)
                {
                    layout.Rows.Add(new Span(nRow, y, nPx));
                    if (y + nPx <= layout.Grid.Bottom) layout.ScrollRows++;
                }
                y += nPx;
            }

            // Never 0, because these counts become scroll bar LargeChange and the PageUp/PageDown
            // step.
            layout.ScrollRows = Math.Max(1, layout.ScrollRows);
            layout.ScrollColumns = Math.Max(1, layout.ScrollColumns);
            return layout;
        }

        // ---- 描画 ----

        protected override void OnPaint(PaintEventArgs e)
        {
            // A zero-sized client area cannot back a buffer, so nothing is drawn.
            var bounds = ClientRectangle;
            if (bounds.Width <= 0 || bounds.Height <= 0) return;

            var syncRoot = SyncRoot;
            bool HasLock = false;
            if (syncRoot != null)
            {
                // TryEnter without a timeout, so painting never waits for the lock and the UI
                // thread stays responsive.
                HasLock = System.Threading.Monitor.TryEnter(syncRoot);
                if (!HasLock)
                {
                    // ロックが取れないときは前回のフレームを出し、タイマーで描き直す
                    if (m_lastFrame != null) m_lastFrame.Render(e.Graphics);
                    else e.Graphics.Clear(BackColor);
                    m_retryTimer.Start();
                    return;
                }
            }
            try
            {
                // Keeps one buffer between paints; a new one is allocated only when the client
                // size changes.
                if (m_lastFrame == null || m_lastFrameSize != bounds.Size)
                {
                    if (m_lastFrame != null) m_lastFrame.Dispose();
                    // The context is sized to the client area so the frame can be allocated and
                    // kept.
                    m_bufferContext.MaximumBuffer = new Size(bounds.Width + 1, bounds.Height + 1);
                    m_lastFrame = m_bufferContext.Allocate(e.Graphics, new Rectangle(0, 0, bounds.Width, bounds.Height));
                    m_lastFrameSize = bounds.Size;
                }
                // バッファに描いてから画面へ転送する（バッファは次にロックが取れないときの表示にも使う）
                var g = m_lastFrame.Graphics;
                // PaintSheet changes the clip and transforms, and Save/Restore keeps those changes
                // out of the next frame.
                var state = g.Save();
                try
                {
                    g.ResetClip();
                    g.Clear(BackColor);
                    try
                    {
                        // A failure while drawing shows the exception message in red in the grid
                        // area, and the error is logged; a failure of the logger itself is ignored
                        // so the frame is still rendered.
                        PaintSheet(g);
                    }
                    catch (Exception ex)
                    {
                        TextRenderer.DrawText(g, ex.Message, Font, GridBounds, Color.Red, TextFormatFlags.WordBreak);
                        try { TorvoLio_Log(ex); } catch (Exception) { }
                    }
                }
                finally { g.Restore(state); }
                // The buffer goes to the screen only after it is complete, so the user never sees
                // a partly drawn frame.
                m_lastFrame.Render(e.Graphics);
            }
            finally
            {
                if (HasLock) System.Threading.Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Writes the exception to the error log under this control's name.
        /// </summary>
        static void TorvoLio_Log(Exception ex) { FADLog.Error("XSheetView", ex); }

        /// <summary>
        /// Drawing order: tabs, gridlines, fills, text, borders, freeze lines, filter buttons,
        /// selection, and headers last so nothing from the cells covers them.
        /// </summary>
        void PaintSheet(Graphics g)
        {
            var grid = GridBounds;
            // Tabs are drawn before the sheet check, so a workbook whose sheet list is empty still
            // gets a tab strip.
            DrawTabs(g);
            var L = MakeLayout();
            if (L == null)
            {
                using (var brush = new SolidBrush(SystemColors.AppWorkspace)) g.FillRectangle(brush, grid);
                return;
            }

            var sheet = L.Sheet;
            var state = L.State;
            // The cell area excludes both headers; everything up to the selection is clipped to
            // it.
            var cells = Rectangle.FromLTRB(grid.Left + L.RowHeaderWidth, grid.Top + L.HeaderHeight, grid.Right, grid.Bottom);
            var saveState = g.Save();
            g.SetClip(cells);

            using (var GridPen = new Pen(COLOR_GRID))
            {
                // Gridlines sit on the last pixel of each span, so a fill drawn later over the
                // whole span hides the gridlines of that cell.
                foreach (var col in L.Columns) { int right = col.Start + col.Size - 1; g.DrawLine(GridPen, right, cells.Top, right, cells.Bottom); }
                foreach (var row in L.Rows) { int bottom = row.Start + row.Size - 1; g.DrawLine(GridPen, cells.Left, bottom, cells.Right, bottom); }
            }

            // One brush per color for this frame, shared by all cells and disposed in the finally
            // block.
            var brushes = new Dictionary<Color, SolidBrush>();
            try
            {
                // まずセルの塗りつぶしをすべて描き、はみ出す文字列がその上に乗るようにする
                foreach (var rspan in L.Rows)
                {
                    var row = sheet.GetRow(rspan.Index);
                    foreach (var cspan in L.Columns)
                    {
                        var format = CellFormat(sheet, state, row, cspan.Index);
                        if (!format.FillColor.IsEmpty)
                            g.FillRectangle(Brush(brushes, format.FillColor), cspan.Start, rspan.Start, cspan.Size, rspan.Size);
                    }
                }

                // 文字列は、固定領域（左端に固定した列）とスクロール領域に分けて描く
                Rectangle[] panes = { Rectangle.FromLTRB(cells.Left, cells.Top, Math.Min(L.FrozenRight, cells.Right), cells.Bottom), Rectangle.FromLTRB(Math.Min(L.FrozenRight, cells.Right), cells.Top, cells.Right, cells.Bottom) };
                // Text is drawn after all fills so a string spilling into the next cell is not
                // covered by that cell's fill.
                using (var gdi = new GdiText(g, m_gdiFonts))
                {
                    foreach (var rspan in L.Rows)
                    {
                        var row = sheet.GetRow(rspan.Index);
                        // Rows with no stored cells have no text, so both panes are skipped.
                        if (row == null || row.Count == 0) continue;
                        // The frozen pane spans from the row header to FrozenRight and the scroll
                        // pane the rest, so spilled text never crosses the freeze line.
                        if (panes[0].Width > 0) DrawRowText(g, gdi, L, row, rspan, panes[0], true);
                        if (panes[1].Width > 0) DrawRowText(g, gdi, L, row, rspan, panes[1], false);
                    }
                }
                // DrawRowText narrows the clip to a pane, so the full cell area is restored before
                // borders.
                g.SetClip(cells);

                // 罫線は、塗りつぶしやセルの内容より上に描く
                foreach (var rspan in L.Rows)
                {
                    var row = sheet.GetRow(rspan.Index);
                    foreach (var cspan in L.Columns)
                    {
                        var format = CellFormat(sheet, state, row, cspan.Index);
                        // Borders come after text, so text that spills into a neighbor never
                        // covers its borders.
                        DrawBorders(g, format, cspan.Start, rspan.Start, cspan.Size, rspan.Size);
                    }
                }
            }
            finally { foreach (var brush in brushes.Values) brush.Dispose(); }

            // フリーズペインの境界線（ウィンドウ枠の固定線に相当）
            using (var FreezePen = new Pen(COLOR_FREEZE))
            {
                // Freeze lines use the last pixel of the frozen area, the same pixel as the last
                // frozen gridline.
                if (sheet.FreezeColumns > 0) g.DrawLine(FreezePen, L.FrozenRight - 1, cells.Top, L.FrozenRight - 1, cells.Bottom);
                if (sheet.FreezeRows > 0) g.DrawLine(FreezePen, cells.Left, L.FrozenBottom - 1, cells.Right, L.FrozenBottom - 1);
            }

            DrawFilterButtons(g, L);
            DrawSelection(g, L);
            // Restores the clip set before cell drawing; DrawHeaders sets its own clips and resets
            // at the end.
            g.Restore(saveState);

            // 行ヘッダと列ヘッダはセル領域の後に描く
            DrawHeaders(g, L);
        }

        /// <summary>
        /// Looks up the frame's brush for the color and creates it on first use; PaintSheet
        /// disposes all of them.
        /// </summary>
        static SolidBrush Brush(Dictionary<Color, SolidBrush> brushes, Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush))
            {
                brush = new SolidBrush(color);
                brushes.Add(color, brush);
            }
            return brush;
        }

        XCellFormat CellFormat(XSheet sheet, SheetState state, XRow row, int nColumn)
        {
            return m_workbook.Styles.GetCellFormat(StyleOf(state, row, nColumn), m_colors);
        }

        /// <summary>
        /// Precedence is cell style, then row style, then column style. Negative means none, and a
        /// cell with none of them gets style 0.
        /// </summary>
        static int StyleOf(SheetState state, XRow row, int nColumn)
        {
            int nStyle = -1;
            if (row != null)
            {
                nStyle = row.GetStyle(nColumn);
                // A row style fills in only for columns that have no style of their own in this
                // row.
                if (nStyle < 0) nStyle = row.Style;
            }
            // Column styles come from Measure, which fills the whole array with -1 for unstyled
            // columns.
            if (nStyle < 0 && nColumn < state.ColumnStyle.Length) nStyle = state.ColumnStyle[nColumn];
            return Math.Max(0, nStyle);
        }

        /// <summary>セル書式のフォント（表示倍率に合わせた大きさ。同じ書式は共有する）。</summary>
        Font CellFont(XCellFormat format)
        {
            // Each format gets one entry and one Font for the current zoom.
            CellFontEntry entry;
            if (!m_cellFonts.TryGetValue(format, out entry))
            {
                entry = new CellFontEntry();
                m_cellFonts.Add(format, entry);
            }
            // A zoom change rebuilds the font lazily on the next paint that needs it.
            if (entry.Font == null || entry.Scale != m_fZoom)
            {
                if (entry.Font != null)
                {
                    // Removed from the GDI font cache before disposal, the same as in HeaderFont.
                    m_gdiFonts.Remove(entry.Font);
                    entry.Font.Dispose();
                    entry.Font = null;
                }
                var style = FontStyle.Regular;
                if (format.Bold) style |= FontStyle.Bold;
                if (format.Italic) style |= FontStyle.Italic;
                if (format.Underline) style |= FontStyle.Underline;
                if (format.Strike) style |= FontStyle.Strikeout;
                // フォントが作れないときはコントロールのフォントファミリで代替する
                Font font;
                try
                {
                    // Point size times the zoom, at least 1 point; an unknown font name makes the
                    // Font constructor throw ArgumentException.
                    font = new Font(format.FontName, Math.Max(1, format.FontSize * m_fZoom), style, GraphicsUnit.Point);
                }
                catch (ArgumentException)
                {
                    // The fallback keeps the requested size and style and swaps only the family.
                    font = new Font(Font.FontFamily, Math.Max(1, format.FontSize * m_fZoom), style, GraphicsUnit.Point);
                }
                entry.Font = font;
                entry.Scale = m_fZoom;
            }
            return entry.Font;
        }

        /// <summary>セルの値を表示用の文字列にする。</summary>
        string DisplayText(object value, XCellFormat format, out Color numberColor)
        {
            // Stays empty unless the number format supplies a color.
            numberColor = Color.Empty;
            var formula = value as XFormula;
            if (formula != null)
            {
                string strLocation, strDisplay;
                // Formulas carry no cached value here: only a HYPERLINK formula shows text, which
                // is its display part.
                if (XFormula.ParseHyperlink(formula.Text, out strLocation, out strDisplay)) return strDisplay;
                return "";   // ハイパーリンク以外の式は値を表示しない
            }
            // For this format id a non-string value is shown by plain conversion in the current
            // culture, bypassing the number format.
            if (format.NumberFormatId == 49 && !(value is string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            return XNumberFormat.Format(value, format.NumberFormat, out numberColor);
        }

        /// <summary>
        /// Draws the texts of one row inside one pane, choosing for each cell its bounds,
        /// alignment, spill into empty neighbors and drawing method.
        /// </summary>
        void DrawRowText(Graphics g, GdiText gdi, ViewLayout L, XRow xrow, Span row, Rectangle pane, bool IsFrozenPane)
        {
            var state = L.State;
            // Inner text margin: 2 pixels at 96 dpi and zoom 1, never less than 1.
            int nMargin = Math.Max(1, (int)Math.Round(2 * m_fDpi / 96 * m_fZoom));
            // Origin for column positions in this pane. In the scroll pane LeftColumn lands on
            // FrozenRight: with FrozenRight 250 and ColumnPrefix[LeftColumn] 400 the base is -150,
            // so a column with prefix 520 starts at 370.
            long lBase = IsFrozenPane ? L.Grid.Left + L.RowHeaderWidth : L.FrozenRight - state.ColumnPrefix[state.LeftColumn];
            Func<int, long> Left = delegate(int nColumn) { return lBase + state.ColumnPrefix[nColumn]; };
            // Pixel area of this row within the pane; text that spills past the cell is still
            // clipped to it.
            var rowClip = Rectangle.Intersect(pane, new Rectangle(pane.Left, row.Start, pane.Width, row.Size));
            if (rowClip.Width <= 0 || rowClip.Height <= 0) return;
            // Walks the stored cells in order, so empty cells cost nothing, and spill checks look
            // at neighbors with GetValue.
            for (int i = 0; i < xrow.Count; i++)
            {
                int nColumn = xrow.ColumnAt(i);
                object value = xrow.ValueAt(i);
                if (value == null) continue;
                // 領域の左に外れたセルも、文字列が右へはみ出して見える場合は描く
                long cellLeft = Left(nColumn);
                // Once a cell starts at or past the pane's right edge, the rest of the row is
                // skipped.
                if (cellLeft >= pane.Right) break;
                int nWidth = state.ColumnPx[nColumn];
                // Hidden columns show no text and take no part in spill.
                if (nWidth <= 0) continue;
                var rect = new Rectangle(ToInt(cellLeft), row.Start, nWidth, row.Size);
                // Formulas count as text, so a HYPERLINK display string can spill like a string.
                bool IsString = value is string || value is XFormula;
                // A cell wholly left of the pane can still be visible through spill. Only text
                // spills, and only when the next non-empty cell lies right of the pane's left
                // edge.
                if (cellLeft + nWidth <= pane.Left)
                {
                    if (!IsString) continue;
                    int nNext = -1;
                    for (int j = i + 1; j < xrow.Count; j++)
                    {
                        if (xrow.ValueAt(j) != null) { nNext = xrow.ColumnAt(j); break; }
                    }
                    if (nNext >= 0 && Left(nNext) <= pane.Left) continue;
                }

                // A style stored on the cell wins; otherwise the row, column or default style
                // applies, as in StyleOf.
                var format = m_workbook.Styles.GetCellFormat(xrow.StyleAt(i) >= 0 ? xrow.StyleAt(i) : StyleOf(state, xrow, nColumn), m_colors);
                // Wrapped, rotated and right-aligned text never spills rightward, so such cells
                // left of the pane are not drawn.
                if (cellLeft + nWidth <= pane.Left && (format.WrapText || format.TextRotation != 0 || format.HorizontalAlignment == "right")) continue;
                Color NumberColor;
                string strText = DisplayText(value, format, out NumberColor);
                // An empty display text, such as a non-HYPERLINK formula, draws nothing.
                if (strText.Length == 0) continue;

                var font = CellFont(format);
                // A color from the number format wins, then the font color, then black.
                var color = !NumberColor.IsEmpty ? NumberColor : (format.FontColor.IsEmpty ? Color.Black : format.FontColor);

                if (format.TextRotation != 0)
                {
                    gdi.Release();   // 回転した文字列は GDI+ で描くため、蓄積分を先に出力して順序を保つ
                    DrawRotated(g, strText, font, color, format, rect, rowClip);
                    continue;
                }

                var IsLeft = format.HorizontalAlignment;
                // General alignment: text left, booleans centered, everything else right.
                if (IsLeft == "general") IsLeft = IsString ? "left" : (value is bool ? "center" : "right");

                var flags = TextFormatFlags.NoPrefix | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.NoPadding;
                // Vertical alignment defaults to bottom; distributed and justify are drawn
                // centered.
                switch (format.VerticalAlignment)
                {
                    case "top": flags |= TextFormatFlags.Top; break;
                    case "center":
                    case "distributed":
                    case "justify": flags |= TextFormatFlags.VerticalCenter; break;
                    default: flags |= TextFormatFlags.Bottom; break;
                }

                var textBounds = rect;
                if (format.WrapText)
                {
                    // Wrapped text stays inside its own cell and is broken at words.
                    flags |= TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak;
                    flags |= (IsLeft == "center" || IsLeft == "centerContinuous") ? TextFormatFlags.HorizontalCenter : (IsLeft == "right" ? TextFormatFlags.Right : TextFormatFlags.Left);
                }
                else
                {
                    flags |= TextFormatFlags.SingleLine;
                    // Single-line drawing turns both CRLF and LF into spaces, so "a\r\nb" shows as
                    // "a b".
                    if (strText.IndexOf('\n') >= 0) strText = strText.Replace("\r\n", " ").Replace('\n', ' ');
                    if (IsLeft == "centerContinuous")
                    {
                        // Extends the text area right over following empty cells whose format is
                        // also centerContinuous, then centers across the whole run.
                        int continuedColumn = nColumn;
                        while (continuedColumn + 1 < MAX_COLUMNS && xrow.GetValue(continuedColumn + 1) == null
                                && m_workbook.Styles.GetCellFormat(StyleOf(state, xrow, continuedColumn + 1), m_colors).HorizontalAlignment == "centerContinuous")
                        {
                            continuedColumn++;
                        }
                        textBounds = Rectangle.FromLTRB(rect.Left, rect.Top, ToInt(Left(continuedColumn) + state.ColumnPx[continuedColumn]), rect.Bottom);
                        flags |= TextFormatFlags.HorizontalCenter;
                    }
                    else
                    {
                        // はみ出しの判定は描画と同じ GDI で測った幅で行う
                        int nTextWidth = gdi.MeasureWidth(strText, font) + nMargin * 2;
                        if (IsLeft == "center")
                        {
                            flags |= TextFormatFlags.HorizontalCenter;
                            if (nTextWidth > rect.Width && IsString)
                            {
                                // Half of the overflow, rounded up: text 130 pixels wide in a
                                // 64-pixel cell overflows by 66, so 33 is wanted on each side.
                                int nHalf = (nTextWidth - rect.Width + 1) / 2;
                                int leftColumn = nColumn, rightColumn = nColumn;
                                long nLeft = Left(nColumn), nRight = Left(nColumn) + nWidth;
                                // Grows left and right only over empty cells, each side stopping
                                // as soon as it has gained half the overflow.
                                while (Left(nColumn) - nLeft < nHalf && leftColumn - 1 >= 0 && xrow.GetValue(leftColumn - 1) == null)
                                {
                                    leftColumn--;
                                    nLeft -= state.ColumnPx[leftColumn];
                                }
                                while (nRight - (Left(nColumn) + nWidth) < nHalf && rightColumn + 1 < MAX_COLUMNS && xrow.GetValue(rightColumn + 1) == null)
                                {
                                    rightColumn++;
                                    nRight += state.ColumnPx[rightColumn];
                                }
                                // Both sides use the smaller gain, so the text stays centered on
                                // its own cell. If the left gained 64 and the right only 20, the
                                // bounds widen by 20 on each side and the rest is clipped.
                                long nMargin2 = Math.Min(Left(nColumn) - nLeft, nRight - (Left(nColumn) + nWidth));
                                textBounds = Rectangle.FromLTRB(ToInt(Left(nColumn) - nMargin2), rect.Top, ToInt(Left(nColumn) + nWidth + nMargin2), rect.Bottom);
                            }
                        }
                        else if (IsLeft == "right")
                        {
                            flags |= TextFormatFlags.Right;
                            if (nTextWidth > rect.Width)
                            {
                                // 文字列は左の空きセルへはみ出し、数値はセル内を「#」で埋める
                                if (IsString)
                                {
                                    int nColumn2 = nColumn;
                                    long nLeft = Left(nColumn), nRight = Left(nColumn) + nWidth;
                                    // Right-aligned text grows leftward over empty cells until the
                                    // bounds are as wide as the measured text.
                                    while (nRight - nLeft < nTextWidth && nColumn2 - 1 >= 0 && xrow.GetValue(nColumn2 - 1) == null)
                                    {
                                        nColumn2--;
                                        nLeft -= state.ColumnPx[nColumn2];
                                    }
                                    textBounds = Rectangle.FromLTRB(ToInt(nLeft), rect.Top, rect.Right, rect.Bottom);
                                }
                                else
                                {
                                    // Excel と同じくセルの幅に収まるだけ（かつ両端の内余白に収まる数）の「#」を表示する
                                    int nCount = Math.Max(1, (rect.Width - nMargin * 2) / Math.Max(1, gdi.MeasureWidth("#", font)));
                                    // Example: a 64-pixel cell with margin 2 and a 7-pixel '#'
                                    // gives (64 - 4) / 7 = 8 characters, and at least one is
                                    // always shown.
                                    strText = new string('#', nCount);
                                }
                            }
                        }
                        else
                        {
                            flags |= TextFormatFlags.Left;
                            if (IsLeft == "left" && format.Indent > 0)
                            {
                                // Each indent level is one digit width plus 2, scaled: indent 2
                                // with digit width 7 at 96 dpi and zoom 1 gives 18 pixels.
                                int nIndent = (int)Math.Round(format.Indent * (m_nMaxDigitWidth + 2) * m_fDpi / 96 * m_fZoom);
                                textBounds = new Rectangle(rect.Left + nIndent, rect.Top, Math.Max(0, rect.Width - nIndent), rect.Height);
                            }
                            if (nTextWidth > textBounds.Width && IsString)
                            {
                                int nColumn2 = nColumn;
                                long nRight = Left(nColumn) + nWidth;
                                // Left-aligned text grows right over empty cells but stops once
                                // the bounds reach the pane's right edge.
                                while (nRight - textBounds.Left < nTextWidth && nColumn2 + 1 < MAX_COLUMNS && xrow.GetValue(nColumn2 + 1) == null && nRight < pane.Right)
                                {
                                    nColumn2++;
                                    nRight += state.ColumnPx[nColumn2];
                                }
                                textBounds = Rectangle.FromLTRB(textBounds.Left, rect.Top, ToInt(nRight), rect.Bottom);
                            }
                        }
                    }
                }

                // Bounds may reach outside the row and pane; only their overlap with the row clip
                // is drawn.
                var drawClip = Rectangle.Intersect(textBounds, rowClip);
                if (drawClip.Width <= 0 || drawClip.Height <= 0) continue;
                // セル内の余白を左右に取る
                var innerBounds = new Rectangle(textBounds.Left + nMargin, textBounds.Top + 1, Math.Max(0, textBounds.Width - nMargin * 2), Math.Max(0, textBounds.Height - 2));
                if (format.WrapText)
                {
                    gdi.Release();   // 折り返し描画は TextRenderer を使うため、残りの蓄積分を先に出力する
                    // TextRenderer has no clip argument here, so the Graphics clip is narrowed for
                    // the call and the pane clip is set again afterwards.
                    g.SetClip(drawClip);
                    TextRenderer.DrawText(g, strText, font, innerBounds, color, flags);
                    g.SetClip(pane);
                }
                else
                {
                    // Non-wrapped text goes through the shared GDI text helper with its own clip
                    // rectangle.
                    gdi.Draw(strText, font, innerBounds, drawClip, color, flags);
                }
            }
        }

        /// <summary>
        /// Keeps far-off column positions within about ±2^29, so later Rectangle arithmetic on them
        /// cannot overflow int.
        /// </summary>
        static int ToInt(long l) { return (int)Math.Max(-0x20000000, Math.Min(0x1FFFFFFF, l)); }

        /// <summary>
        /// Draws rotated or vertical text with GDI+ inside the visible part of the cell, restoring
        /// the Graphics state afterwards.
        /// </summary>
        void DrawRotated(Graphics g, string strText, Font font, Color color, XCellFormat format, Rectangle cell, Rectangle pane)
        {
            var clip = Rectangle.Intersect(cell, pane);
            if (clip.Width <= 0 || clip.Height <= 0) return;
            var state = g.Save();
            try
            {
                g.SetClip(clip);
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                using (var brush = new SolidBrush(color))
                using (var sf = new StringFormat(StringFormat.GenericTypographic))
                {
                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                    // 255 is drawn with vertical text direction, starting at the top and centered
                    // across the cell.
                    if (format.TextRotation == 255)
                    {
                        sf.FormatFlags |= StringFormatFlags.DirectionVertical;
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Center;
                        g.DrawString(strText, font, brush, cell, sf);
                    }
                    else
                    {
                        // 1 to 90 rotate counterclockwise, which is a negative angle in GDI+
                        // because y grows downward; 91 to 180 rotate clockwise by value minus 90.
                        // Example: 45 becomes -45 and 135 becomes 45.
                        float nAngle = format.TextRotation <= 90 ? -format.TextRotation : (format.TextRotation - 90);
                        // Rotation happens around the cell center, so the layout rectangle is
                        // built around the origin.
                        g.TranslateTransform(cell.Left + cell.Width / 2f, cell.Top + cell.Height / 2f);
                        g.RotateTransform(nAngle);
                        // From 45 degrees on, the text runs more along the cell's height, so width
                        // and height are swapped for the layout box.
                        float nWidth = Math.Abs(nAngle) >= 45 ? cell.Height : cell.Width;
                        float nHeight = Math.Abs(nAngle) >= 45 ? cell.Width : cell.Height;
                        var layout = new RectangleF(-nWidth / 2 + 2, -nHeight / 2, nWidth - 4, nHeight);
                        var horz = format.HorizontalAlignment;
                        var vert = format.VerticalAlignment;
                        // After rotation the text's own axis runs along the cell's vertical, so
                        // vertical alignment chooses sf.Alignment, with the direction flipped for
                        // negative angles.
                        if (nAngle < 0)
                        {
                            sf.Alignment = vert == "top" ? StringAlignment.Far : (vert == "center" ? StringAlignment.Center : StringAlignment.Near);
                        }
                        else
                        {
                            sf.Alignment = vert == "top" ? StringAlignment.Near : (vert == "center" ? StringAlignment.Center : StringAlignment.Far);
                        }
                        // Horizontal alignment chooses the line alignment: left maps to Far, right
                        // to Near, and anything else to Center.
                        sf.LineAlignment = horz == "left" ? StringAlignment.Far : (horz == "right" ? StringAlignment.Near : StringAlignment.Center);
                        if (nAngle < 0 && horz == "left") sf.LineAlignment = StringAlignment.Far;
                        g.DrawString(strText, font, brush, layout, sf);
                    }
                }
            }
            finally { g.Restore(state); }
        }

        /// <summary>
        /// Left and top borders use the pixel before the cell, the previous cell's gridline, while
        /// right and bottom use the cell's own last pixel, so borders cover gridlines.
        /// </summary>
        void DrawBorders(Graphics g, XCellFormat format, int x, int y, int w, int h)
        {
            if (!format.Bottom.IsNone) DrawBorderLine(g, format.Bottom, x - 1, y + h - 1, x + w - 1, y + h - 1, true);
            if (!format.Top.IsNone) DrawBorderLine(g, format.Top, x - 1, y - 1, x + w - 1, y - 1, true);
            if (!format.Left.IsNone) DrawBorderLine(g, format.Left, x - 1, y - 1, x - 1, y + h - 1, false);
            if (!format.Right.IsNone) DrawBorderLine(g, format.Right, x + w - 1, y - 1, x + w - 1, y + h - 1, false);
        }

        void DrawBorderLine(Graphics g, XCellBorder border, int x1, int y1, int x2, int y2, bool IsHorizontal)
        {
            // Every line is 1 pixel wide; thicker borders are drawn as parallel lines.
            using (var pen = new Pen(border.Color, 1))
            {
                // Dashed, dotted and dash-dot names map to dash styles, and any other name stays
                // solid.
                switch (border.Style)
                {
                    case "dashed":
                    case "mediumDashed":
                        pen.DashStyle = DashStyle.Dash;
                        break;
                    case "dotted":
                    case "hair":
                        pen.DashStyle = DashStyle.Dot;
                        break;
                    case "slantDashDot":
                    case "dashDot":
                    case "mediumDashDot":
                        pen.DashStyle = DashStyle.DashDot;
                        break;
                    case "dashDotDot":
                    case "mediumDashDotDot":
                        pen.DashStyle = DashStyle.DashDotDot;
                        break;
                }
                // Double borders are two 1-pixel lines one pixel either side of the border line,
                // whatever the width.
                if (border.Style == "double")
                {
                    if (IsHorizontal)
                    {
                        g.DrawLine(pen, x1, y1 - 1, x2, y2 - 1);
                        g.DrawLine(pen, x1, y1 + 1, x2, y2 + 1);
                    }
                    else
                    {
                        g.DrawLine(pen, x1 - 1, y1, x2 - 1, y2);
                        g.DrawLine(pen, x1 + 1, y1, x2 + 1, y2);
                    }
                    return;
                }
                int items = border.Width;
                for (int i = 0; i < items; i++)
                {
                    // Centers the lines on the border: width 3 gives offsets -1, 0, 1, and width 2
                    // gives 0 and 1.
                    int offset = i - (items - 1) / 2;
                    if (IsHorizontal)
                        g.DrawLine(pen, x1, y1 + offset, x2, y2 + offset);
                    else
                        g.DrawLine(pen, x1 + offset, y1, x2 + offset, y2);
                }
            }
        }

        /// <summary>
        /// Shades the selected cells that are visible and outlines the range, or only the active
        /// cell when one cell is selected.
        /// </summary>
        void DrawSelection(Graphics g, ViewLayout layout)
        {
            var state = layout.State;
            // Active and anchor may lie in any direction from each other, so the range is
            // normalized first.
            int top = Math.Min(state.ActiveRow, state.AnchorRow);
            int bottom = Math.Max(state.ActiveRow, state.AnchorRow);
            int left = Math.Min(state.ActiveColumn, state.AnchorColumn);
            int right = Math.Max(state.ActiveColumn, state.AnchorColumn);
            Rectangle selection = Rectangle.Empty, active = Rectangle.Empty;

            using (var brush = new SolidBrush(COLOR_SELECTION))
            {
                foreach (var row in layout.Rows)
                {
                    if (row.Index < top || row.Index > bottom) continue;
                    foreach (var col in layout.Columns)
                    {
                        if (col.Index < left || col.Index > right) continue;
                        var cell = new Rectangle(col.Start, row.Start, col.Size, row.Size);
                        selection = selection.IsEmpty ? cell : Rectangle.Union(selection, cell);
                        // The active cell stays unshaded, so its content reads clearly inside the
                        // selection.
                        if (row.Index == state.ActiveRow && col.Index == state.ActiveColumn) active = cell;
                        else g.FillRectangle(brush, cell);
                    }
                }
            }

            using (var rangePen = new Pen(COLOR_ACTIVE, Math.Max(2, 2 * m_fDpi / 96)))
            {
                // The outline is the union of the visible selected cells, so a range scrolled
                // partly out of view is outlined only where it shows.
                if (!selection.IsEmpty && (top != bottom || left != right))
                    g.DrawRectangle(rangePen, selection.Left - 1, selection.Top - 1, selection.Width, selection.Height);
                else if (!active.IsEmpty)
                    g.DrawRectangle(rangePen, active.Left - 1, active.Top - 1, active.Width, active.Height);
            }
        }

        void DrawHeaders(Graphics g, ViewLayout layout)
        {
            var state = layout.State;
            var grid = layout.Grid;
            // The same normalized range highlights matching column and row headers.
            int selTop = Math.Min(state.ActiveRow, state.AnchorRow);
            int selBottom = Math.Max(state.ActiveRow, state.AnchorRow);
            int selLeft = Math.Min(state.ActiveColumn, state.AnchorColumn);
            int selRight = Math.Max(state.ActiveColumn, state.AnchorColumn);
            var font = HeaderFont;

            using (var BgBrush = new SolidBrush(COLOR_HEADER))
            using (var SelBrush = new SolidBrush(COLOR_HEADER_SELECTED))
            using (var LinePen = new Pen(COLOR_HEADER_LINE))
            {
                var colHeader = new Rectangle(grid.Left + layout.RowHeaderWidth, grid.Top, grid.Width - layout.RowHeaderWidth, layout.HeaderHeight);
                // Headers get their own clips, so a wide column or tall row cannot paint over the
                // other header or the corner.
                g.SetClip(colHeader);
                g.FillRectangle(BgBrush, colHeader);
                foreach (var col in layout.Columns)
                {
                    var cell = new Rectangle(col.Start, grid.Top, col.Size, layout.HeaderHeight);
                    if (col.Index >= selLeft && col.Index <= selRight) g.FillRectangle(SelBrush, cell);
                    g.DrawLine(LinePen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                }
                g.DrawLine(LinePen, colHeader.Left, colHeader.Bottom - 1, colHeader.Right, colHeader.Bottom - 1);
                using (var gdi = new GdiText(g, m_gdiFonts))
                {
                    foreach (var col in layout.Columns)
                    {
                        var cell = new Rectangle(col.Start, grid.Top, col.Size, layout.HeaderHeight);
                        // Column letters come from XlsxRef.Column and are centered in each header
                        // cell.
                        gdi.Draw(XlsxRef.Column(col.Index), font, cell, Rectangle.Intersect(cell, colHeader), Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }

                var rowHeader = new Rectangle(grid.Left, grid.Top + layout.HeaderHeight, layout.RowHeaderWidth, grid.Height - layout.HeaderHeight);
                g.SetClip(rowHeader);
                g.FillRectangle(BgBrush, rowHeader);
                foreach (var row in layout.Rows)
                {
                    var cell = new Rectangle(grid.Left, row.Start, layout.RowHeaderWidth, row.Size);
                    if (row.Index >= selTop && row.Index <= selBottom) g.FillRectangle(SelBrush, cell);
                    g.DrawLine(LinePen, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
                }
                g.DrawLine(LinePen, rowHeader.Right - 1, rowHeader.Top, rowHeader.Right - 1, rowHeader.Bottom);
                using (var gdi = new GdiText(g, m_gdiFonts))
                {
                    foreach (var row in layout.Rows)
                    {
                        var cell = new Rectangle(grid.Left, row.Start, layout.RowHeaderWidth, row.Size);
                        // Row numbers turn blue only while some column filter is active and the
                        // row is a data row of the filter range.
                        gdi.Draw((row.Index + 1).ToString(CultureInfo.InvariantCulture), font, cell, Rectangle.Intersect(cell, rowHeader), state.Filters.Count > 0 && IsInFilterRange(layout.Sheet, row.Index) ? Color.Blue : Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }

                // The corner box is drawn last over both header strips where they meet.
                g.SetClip(grid);
                var corner = new Rectangle(grid.Left, grid.Top, layout.RowHeaderWidth, layout.HeaderHeight);
                g.FillRectangle(BgBrush, corner);
                g.DrawLine(LinePen, corner.Right - 1, corner.Top, corner.Right - 1, corner.Bottom - 1);
                g.DrawLine(LinePen, corner.Left, corner.Bottom - 1, corner.Right - 1, corner.Bottom - 1);
            }
            // Leaves the Graphics without a clip for the rest of the frame.
            g.ResetClip();
        }

        // ---- シートタブ（選択で切り替える）----

        void DrawTabs(Graphics g)
        {
            // Cleared first, so clicks hit only tabs drawn in this frame.
            m_tabRects.Clear();
            var area = TabBounds;
            g.FillRectangle(SystemBrushes.Control, area);
            if (m_workbook == null) return;
            int x = area.Left + 4;
            using (var borderPen = new Pen(COLOR_HEADER_LINE))
            using (var boldFont = new Font(Font, FontStyle.Bold))
            {
                for (int i = 0; i < m_workbook.Sheets.Count; i++)
                {
                    bool active = i == m_nSheet;
                    var font = active ? boldFont : Font;
                    string text = m_workbook.Sheets[i].Name ?? "";
                    // Active tabs are measured in bold, so switching sheets can change every tab's
                    // width.
                    int width = TextRenderer.MeasureText(g, text, font).Width + 8;
                    var tab = new Rectangle(x, area.Top, width, area.Height - 2);
                    // Tabs that start past the strip are not drawn and cannot be clicked.
                    if (tab.Left >= area.Right) break;
                    g.FillRectangle(active ? Brushes.White : SystemBrushes.Control, tab);
                    g.DrawRectangle(borderPen, tab);
                    TextRenderer.DrawText(g, text, font, tab, active ? COLOR_ACTIVE : Color.Black, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
                    m_tabRects.Add(new KeyValuePair<int, Rectangle>(i, tab));
                    x += width + 1;
                }
            }
        }

        // ---- スクロールバー ----

        void UpdateScrollBars()
        {
            var sheet = ActiveSheet;
            // With no sheet both bars are disabled.
            if (sheet == null || m_vScroll == null)
            {
                if (m_vScroll != null) { m_vScroll.Enabled = false; m_hScroll.Enabled = false; }
                return;
            }
            m_IsUpdatingScrollBars = true;
            try
            {
                XSheetView.ViewLayout layout = null;
                // If the lock is busy, the retry timer started by Lock runs this method again
                // later.
                if (!Lock(delegate { layout = MakeLayout(); })) return;
                if (layout == null) return;
                var state = layout.State;
                m_vScroll.Enabled = true;
                m_hScroll.Enabled = true;
                // The vertical bar runs from the first unfrozen row to the last row, with one
                // visible page as its thumb.
                SetScrollBar(m_vScroll, sheet.FreezeRows, state.RowLimit - 1, layout.ScrollRows, state.TopRow);
                SetScrollBar(m_hScroll, sheet.FreezeColumns, state.ColumnLimit - 1, layout.ScrollColumns, state.LeftColumn);
            }
            finally { m_IsUpdatingScrollBars = false; }
        }

        static void SetScrollBar(System.Windows.Forms.ScrollBar bar, int nMin, int nMax, int nPage, int nValue)
        {
            // Keeps Maximum from going below Minimum and the page size from being 0.
            nMax = Math.Max(nMin, nMax);
            nPage = Math.Max(1, nPage);
            bar.Minimum = nMin;
            // Example: rows 0 to 149 with 30 visible give Maximum 178, and the highest reachable
            // Value is 178 - 29 = 149.
            bar.Maximum = nMax + nPage - 1;   // スクロール可能な最大値は Maximum - (LargeChange - 1)
            bar.LargeChange = nPage;
            bar.SmallChange = 1;
            // TopRow or LeftColumn may lie past the last reachable value, so it is clamped before
            // assignment.
            bar.Value = Clamp(nValue, nMin, nMax);
        }

        /// <summary>
        /// Copies the user's scroll position into TopRow; drawing picks it up on the next paint.
        /// </summary>
        void VScroll_Scroll(object sender, ScrollEventArgs e)
        {
            if (m_IsUpdatingScrollBars || ActiveSheet == null) return;
            SheetState state = null;
            if (!Lock(delegate { state = State(ActiveSheet); })) return;
            // Frozen rows are never a scroll target, so the new value stays at or below the limit
            // and not above the frozen area.
            state.TopRow = Clamp(e.NewValue, ActiveSheet.FreezeRows, state.RowLimit - 1);
            Invalidate();
        }

        /// <summary>
        /// Same as VScroll_Scroll for LeftColumn.
        /// </summary>
        void HScroll_Scroll(object sender, ScrollEventArgs e)
        {
            if (m_IsUpdatingScrollBars || ActiveSheet == null) return;
            SheetState state = null;
            if (!Lock(delegate { state = State(ActiveSheet); })) return;
            state.LeftColumn = Clamp(e.NewValue, ActiveSheet.FreezeColumns, state.ColumnLimit - 1);
            Invalidate();
        }

        /// <summary>
        /// Moves the viewport without touching the selection and then syncs the scroll bars to it.
        /// </summary>
        void ScrollBy(int nRows, int nColumns)
        {
            var sheet = ActiveSheet;
            if (sheet == null) return;
            Lock(delegate
            {
                var state = State(sheet);
                // Rows step over filtered rows, so one wheel line moves to the next visible row.
                state.TopRow = Clamp(StepVisibleRow(sheet, state, state.TopRow, nRows), sheet.FreezeRows, state.RowLimit - 1);
                // Columns step by index, so a hidden column counts as one step.
                state.LeftColumn = Clamp(state.LeftColumn + nColumns, sheet.FreezeColumns, state.ColumnLimit - 1);
            });
            UpdateScrollBars();
            Invalidate();
        }

        // ---- 選択 ----

        /// <summary>セルがビュー内に収まるようにスクロールする。</summary>
        void EnsureVisible(int nRow, int nColumn, bool IsToTop)
        {
            // Scrolls so the given cell shows; cells inside frozen panes never cause scrolling.
            var sheet = ActiveSheet;
            if (sheet == null) return;
            Lock(delegate
            {
                var state = State(sheet);
                // Only Grid, FrozenBottom and FrozenRight are read from this layout, and none of
                // them depend on the scroll position.
                var layout = MakeLayout();
                if (nRow >= sheet.FreezeRows)
                {
                    // Rows above the view, or a request to put the row on top, make it the new
                    // TopRow.
                    if (IsToTop || nRow < state.TopRow)
                    {
                        state.TopRow = nRow;
                    }
                    else
                    {
                        // Finds the lowest top that still shows the target fully. With a 400-pixel
                        // area, 20-pixel rows, target 50 and TopRow 10, rows 50 back to 31 fill
                        // exactly 400, so TopRow becomes 31.
                        int nHeight = layout.Grid.Bottom - layout.FrozenBottom;
                        int nTop = nRow;
                        int nUsed = RowPx(sheet, nRow);
                        while (nTop - 1 >= state.TopRow && nTop - 1 >= sheet.FreezeRows && nUsed + RowPx(sheet, nTop - 1) <= nHeight)
                        {
                            nTop--;
                            nUsed += RowPx(sheet, nTop);
                        }
                        // The view moves only downward here; a target already visible leaves
                        // TopRow unchanged.
                        if (nTop > state.TopRow) state.TopRow = nTop;
                    }
                }
                if (nColumn >= sheet.FreezeColumns)
                {
                    if (nColumn < state.LeftColumn)
                    {
                        state.LeftColumn = nColumn;
                    }
                    else
                    {
                        long nWidth = layout.Grid.Right - layout.FrozenRight;
                        // Width from LeftColumn through the target column; it fits when this is
                        // within the scroll area.
                        long nUsed = state.ColumnPrefix[nColumn + 1] - state.ColumnPrefix[state.LeftColumn];
                        if (nUsed > nWidth)
                        {
                            // Steps left from the target while the columns still fit, which gives
                            // the smallest LeftColumn that shows the target completely.
                            int nLeft = nColumn;
                            while (nLeft - 1 >= sheet.FreezeColumns && state.ColumnPrefix[nColumn + 1] - state.ColumnPrefix[nLeft - 1] <= nWidth) nLeft--;
                            state.LeftColumn = nLeft;
                        }
                    }
                }
                // A jump past the limits, such as from FollowLink, is pulled back inside them.
                state.TopRow = Clamp(state.TopRow, sheet.FreezeRows, state.RowLimit - 1);
                state.LeftColumn = Clamp(state.LeftColumn, sheet.FreezeColumns, state.ColumnLimit - 1);
            });
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>
        /// Moves the active cell; with IsExtend the anchor stays, so the selection becomes the
        /// rectangle between the two.
        /// </summary>
        void Select(int nRow, int nColumn, bool IsExtend)
        {
            var sheet = ActiveSheet;
            if (sheet == null) return;
            Lock(delegate
            {
                var state = State(sheet);
                // Positions are clamped to the sheet's limits, so header clicks that pass LastRow
                // or LastColumn stay inside.
                state.ActiveRow = Clamp(nRow, 0, state.RowLimit - 1);
                state.ActiveColumn = Clamp(nColumn, 0, state.ColumnLimit - 1);
                if (!IsExtend) { state.AnchorRow = state.ActiveRow; state.AnchorColumn = state.ActiveColumn; }
            });
            // Runs after the lock, so the formula bar reflects the new active cell.
            UpdateFormulaBar();
            Invalidate();
        }

        /// <summary>
        /// Shows the active cell's address and raw value; if the lock is busy both boxes are
        /// cleared until the retry timer refreshes them.
        /// </summary>
        void UpdateFormulaBar()
        {
            var sheet = ActiveSheet;
            if (sheet == null)
            {
                m_textBoxAddress.Text = "";
                m_textBoxValue.Text = "";
                return;
            }
            string strAddress = "", strValue = "";
            Lock(delegate
            {
                var state = State(sheet);
                // The address comes from XlsxRef.Cell, and the value is the stored value rather
                // than the displayed text.
                strAddress = XlsxRef.Cell(state.ActiveRow, state.ActiveColumn);
                var row = sheet.GetRow(state.ActiveRow);
                object value = row != null ? row.GetValue(state.ActiveColumn) : null;
                strValue = FormulaBarText(value);
            });
            m_textBoxAddress.Text = strAddress;
            m_textBoxValue.Text = strValue;
        }

        /// <summary>数式バーに表示する文字列（生のセル値）。</summary>
        static string FormulaBarText(object value)
        {
            if (value == null) return "";
            // Dates use one fixed pattern, so the bar shows date and time whatever the cell's
            // number format.
            if (value is DateTime) return ((DateTime)value).ToString("yyyy/MM/dd H:mm:ss", CultureInfo.CurrentCulture);
            // 倍精度数は値を失わない表現で表示する
            if (value is double) return ((double)value).ToString("R", CultureInfo.CurrentCulture);
            // Booleans appear in upper case instead of the .NET True/False.
            if (value is bool) return (bool)value ? "TRUE" : "FALSE";
            // Strings and any other value type use their own ToString.
            return value.ToString();
        }

        /// <summary>クリック位置を行・列に変換する。ヘッダは -1 にする。領域外なら false。</summary>
        bool HitTest(Point point, out int nRow, out int nColumn)
        {
            // -2 marks "no span found"; -1 marks a header.
            nRow = -2; nColumn = -2;
            var layout = MakeLayout();
            if (layout == null || !layout.Grid.Contains(point)) return false;
            // A point in the column header matches no row span, because rows start below the
            // header, so it keeps -1.
            if (point.Y < layout.Grid.Top + layout.HeaderHeight) nRow = -1;
            if (point.X < layout.Grid.Left + layout.RowHeaderWidth) nColumn = -1;
            foreach (var row in layout.Rows)
            {
                if (row.Start <= point.Y && point.Y < row.Start + row.Size) { nRow = row.Index; break; }
            }
            foreach (var col in layout.Columns)
            {
                if (col.Start <= point.X && point.X < col.Start + col.Size) { nColumn = col.Index; break; }
            }
            // A point in the grid past the last row or column is mapped to the last visible one,
            // so a drag into blank space still extends the selection.
            if (nRow == -2 && layout.Rows.Count > 0) nRow = layout.Rows[layout.Rows.Count - 1].Index;
            if (nColumn == -2 && layout.Columns.Count > 0) nColumn = layout.Columns[layout.Columns.Count - 1].Index;
            return true;
        }

        /// <summary>セルのハイパーリンクのリンク先（ハイパーリンク要素または HYPERLINK 式）。無ければ null。</summary>
        string LinkAt(int nRow, int nColumn)
        {
            var sheet = ActiveSheet;
            if (sheet == null || nRow < 0 || nColumn < 0) return null;
            string strLocation;
            // A hyperlink stored on the sheet wins over a HYPERLINK formula in the same cell.
            if (State(sheet).Links.TryGetValue(Key(nRow, nColumn), out strLocation)) return strLocation;
            var xrow = sheet.GetRow(nRow);
            var formula = xrow != null ? xrow.GetValue(nColumn) as XFormula : null;
            string strDisplay;
            if (formula != null && XFormula.ParseHyperlink(formula.Text, out strLocation, out strDisplay)) return strLocation;
            return null;
        }

        /// <summary>リンク先へ移動する。</summary>
        public bool FollowLink(string strLocation)
        {
            // Follows a link inside the workbook; returns false for an empty target, an unknown
            // sheet or a reference it cannot parse.
            if (m_workbook == null || string.IsNullOrEmpty(strLocation)) return false;
            // Example: "#'My ''Q'' sheet'!$B$3:$C$4" loses its '#', splits at the last '!', and
            // drops '$', giving sheet "My 'Q' sheet" and reference "B3".
            string strTarget = strLocation.StartsWith("#") ? strLocation.Substring(1) : strLocation;
            int nBang = strTarget.LastIndexOf('!');
            string strSheet = nBang >= 0 ? strTarget.Substring(0, nBang) : null;
            // Only the first cell of a range is used; the part after ':' is ignored.
            string strRef = (nBang >= 0 ? strTarget.Substring(nBang + 1) : strTarget).Replace("$", "");
            if (strSheet != null && strSheet.Length >= 2 && strSheet.StartsWith("'") && strSheet.EndsWith("'"))
                strSheet = strSheet.Substring(1, strSheet.Length - 2).Replace("''", "'");
            int nTarget = m_nSheet;
            if (strSheet != null)
            {
                // Sheet names match case-insensitively; a target without a sheet stays on the
                // current sheet.
                nTarget = m_workbook.Sheets.FindIndex(delegate(XSheet s) { return string.Equals(s.Name, strSheet, StringComparison.OrdinalIgnoreCase); });
                if (nTarget < 0) return false;
            }
            int nRow, nColumn;
            // Any exception from parsing counts as an unusable link and is not rethrown.
            try { XlsxRef.Parse(strRef.Split(':')[0], out nRow, out nColumn); }
            catch (Exception) { return false; }
            if (nRow < 0 || nColumn < 0) return false;
            // Switches the index directly; EnsureVisible then updates the scroll bars for the new
            // sheet.
            if (nTarget != m_nSheet) m_nSheet = nTarget;
            Select(nRow, nColumn, false);
            // Puts the target row at the top of the view, not just into view.
            EnsureVisible(nRow, nColumn, true);
            UpdateFormulaBar();
            return true;
        }

        // ---- 入力 ----

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus is taken first so the keyboard works after any click.
            base.OnMouseDown(e);
            Focus();
            // The right button never starts a selection drag; it opens the menu, which may move
            // the selection itself.
            if (e.Button == MouseButtons.Right && m_workbook != null) { ShowCellMenu(e.Location); return; }
            if (e.Button != MouseButtons.Left || m_workbook == null) return;

            // Tabs and filter buttons are checked before the grid, using rectangles from the last
            // paint.
            foreach (var tab in m_tabRects)
            {
                if (tab.Value.Contains(e.Location)) { SelectSheet(tab.Key); return; }
            }
            foreach (var button in m_filterButtons)
            {
                if (button.Value.Contains(e.Location)) { ShowFilterPopup(button.Key, button.Value); return; }
            }

            int nRow = 0, nColumn = 0;
            bool IsHit = false;
            // Nothing happens when the lock is busy or the point is outside the grid, as on the
            // formula bar or scroll bars.
            if (!Lock(delegate { IsHit = HitTest(e.Location, out nRow, out nColumn); })) return;
            if (!IsHit) return;
            bool IsExtend = (ModifierKeys & Keys.Shift) == Keys.Shift;

            SheetState state = null;
            if (!Lock(delegate { state = State(ActiveSheet); })) return;

            // Any link from an earlier press is dropped before the new press decides on one.
            m_strPendingLink = null;
            // The corner selects from A1 to the last data cell and starts no drag.
            if (nRow == -1 && nColumn == -1)
            {
                state.AnchorRow = 0; state.AnchorColumn = 0;
                Select(Math.Max(0, state.LastRow), Math.Max(0, state.LastColumn), true);
                return;
            }
            else if (nRow == -1)
            {
                // A column header selects rows 0 to the last data row in that column; Shift keeps
                // the anchor and extends across columns.
                m_nDragKind = 1;
                if (!IsExtend) { state.AnchorRow = 0; state.AnchorColumn = nColumn; }
                Select(Math.Max(0, state.LastRow), nColumn, true);
            }
            else if (nColumn == -1)
            {
                // A row header selects columns 0 to the last data column in that row.
                m_nDragKind = 2;
                if (!IsExtend) { state.AnchorRow = nRow; state.AnchorColumn = 0; }
                Select(nRow, Math.Max(0, state.LastColumn), true);
            }
            else
            {
                m_nDragKind = 0;
                Select(nRow, nColumn, IsExtend);
                // A double-click asks for editing and starts no drag.
                if (e.Clicks == 2 && !IsExtend)
                {
                    RaiseCellEditRequested(nRow, nColumn);
                    return;
                }
                // Only a plain click remembers a link; Shift-clicks extend the selection without
                // navigating.
                if (!IsExtend) Lock(delegate { m_strPendingLink = LinkAt(nRow, nColumn); });
            }
            m_IsDragging = true;
            m_mouseDown = e.Location;
            // Capture keeps mouse moves arriving while the pointer is outside the control during a
            // drag.
            Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_workbook == null) return;
            int nRow = 0, nColumn = 0;
            bool IsHit = false;
            string strLink = null;
            Lock(delegate
            {
                IsHit = HitTest(e.Location, out nRow, out nColumn);
                // The hand cursor appears only when not dragging and the pointer is over a cell
                // with a link.
                if (IsHit && !m_IsDragging) strLink = LinkAt(nRow, nColumn);
            });
            Cursor = strLink != null ? Cursors.Hand : Cursors.Default;
            if (!m_IsDragging || (e.Button & MouseButtons.Left) == 0) return;
            // Moving beyond the system drag distance turns the press into a selection drag and
            // cancels following the link.
            if (Math.Abs(e.X - m_mouseDown.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - m_mouseDown.Y) > SystemInformation.DragSize.Height)
                m_strPendingLink = null;

            // 領域外にドラッグしたとき、領域外へ広げながらスクロールする
            var grid = GridBounds;
            // Outside the grid the view scrolls one row or column per mouse move; a column-header
            // drag never scrolls up and a row-header drag never scrolls left.
            int nScrollY = e.Y > grid.Bottom ? 1 : (e.Y < grid.Top + HeaderHeight && m_nDragKind != 1 ? -1 : 0);
            int nScrollX = e.X > grid.Right ? 1 : (e.X < grid.Left && m_nDragKind != 2 ? -1 : 0);
            if (nScrollY != 0 || nScrollX != 0) ScrollBy(nScrollY, nScrollX);

            SheetState state = null;
            if (!Lock(delegate { state = State(ActiveSheet); })) return;
            // Outside the grid HitTest leaves -2 in the indexes, so the checks below skip the
            // selection change and only the scroll above happens.
            if (m_nDragKind == 1)
            {
                if (nColumn >= 0) Select(Math.Max(0, state.LastRow), nColumn, true);
            }
            else if (m_nDragKind == 2)
            {
                if (nRow >= 0) Select(nRow, Math.Max(0, state.LastColumn), true);
            }
            else if (nRow >= 0 && nColumn >= 0 && (nRow != state.ActiveRow || nColumn != state.ActiveColumn))
            {
                // Re-selects only when the cell under the pointer changed, so moves within one
                // cell cause no repaint.
                Select(nRow, nColumn, true);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_IsDragging)
            {
                m_IsDragging = false;
                Capture = false;
                // The link is followed only at release, after the drag check could still cancel
                // it.
                if (m_strPendingLink != null)
                {
                    var target = m_strPendingLink;
                    m_strPendingLink = null;
                    FollowLink(target);
                }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (m_workbook == null) return;
            // Whole wheel notches; a smaller delta from a fine-grained wheel still counts as one
            // notch in its direction.
            int nWheelClicks = e.Delta / SystemInformation.MouseWheelScrollDelta;
            if (nWheelClicks == 0) nWheelClicks = Math.Sign(e.Delta);
            // Ctrl+wheel zooms by 0.1 per notch, Shift+wheel scrolls 3 columns per notch, and a
            // plain wheel scrolls the system's lines per notch.
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                SetZoom(m_fZoom + 0.1f * nWheelClicks);
                return;
            }
            int nLines = Math.Max(1, SystemInformation.MouseWheelScrollLines);
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                ScrollBy(0, -nWheelClicks * 3);
            }
            else
            {
                ScrollBy(-nWheelClicks * nLines, 0);
            }
        }

        // ---- ズーム ----

        public float Zoom { get { return m_fZoom; } }

        /// <summary>表示のズーム倍率を設定する（0.1〜4.0）。</summary>
        public void SetZoom(float fZoom)
        {
            // Clamped to 0.1 to 4.0 and rounded to two decimals, so repeated 0.1 steps land on the
            // same values, such as 1.1 rather than 1.1000001.
            fZoom = (float)Math.Round(Math.Max(0.1f, Math.Min(4.0f, fZoom)), 2);
            if (fZoom == m_fZoom) return;
            m_fZoom = fZoom;
            // Discards every measured width; rows follow automatically because RowPx applies
            // m_fZoom each time.
            RefreshView();   // 列・行の大きさはズーム倍率を掛けて求めるため、測定結果を捨てて再計算する
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Tab:
                case Keys.Return:
                    return true;   // コントロールが矢印キーで他のコントロールへ移動しないようにする
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var sheet = ActiveSheet;
            // Keys already handled by a KeyDown subscriber are left alone.
            if (sheet == null || e.Handled) return;
            SheetState state = null;
            ViewLayout layout = null;
            // State and layout come from one lock section, so PageUp/PageDown use the page size of
            // the current view.
            if (!Lock(delegate { state = State(sheet); layout = MakeLayout(); })) return;
            if (layout == null) return;
            // Starts from the active cell; the cases below compute the new one, and the end of the
            // method clamps it, selects it and scrolls to it.
            int nRow = state.ActiveRow, nColumn = state.ActiveColumn;
            bool IsExtend = e.Shift;
            bool IsCtrl = e.Control;

            // F2 でセルの編集を要求する
            if (e.KeyCode == Keys.F2 && !IsExtend && !IsCtrl)
            {
                // F2 only raises the edit request; the selection does not change.
                RaiseCellEditRequested(nRow, nColumn);
                e.Handled = true;
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Left:
                    // Left and Right move by column index and do not skip hidden columns.
                    nColumn = IsCtrl ? CtrlJumpColumn(sheet, state, nRow, nColumn, -1) : nColumn - 1;
                    break;
                case Keys.Right:
                    nColumn = IsCtrl ? CtrlJumpColumn(sheet, state, nRow, nColumn, 1) : nColumn + 1;
                    break;
                case Keys.Up:
                    // Up and Down step over filtered rows; with Ctrl they jump across data runs.
                    nRow = IsCtrl ? CtrlJumpRow(sheet, state, nRow, nColumn, -1) : StepVisibleRow(sheet, state, nRow, -1);
                    break;
                case Keys.Down:
                    nRow = IsCtrl ? CtrlJumpRow(sheet, state, nRow, nColumn, 1) : StepVisibleRow(sheet, state, nRow, 1);
                    break;
                case Keys.PageUp:
                    // Ctrl+PageUp/PageDown switch sheets instead of paging.
                    if (IsCtrl) { SelectSheet(m_nSheet - 1); e.Handled = true; return; }
                    // Moves the active cell and the view by the same number of visible rows, so
                    // the cell keeps its place on screen.
                    nRow = StepVisibleRow(sheet, state, nRow, -layout.ScrollRows);
                    ScrollBy(-layout.ScrollRows, 0);
                    break;
                case Keys.PageDown:
                    if (IsCtrl) { SelectSheet(m_nSheet + 1); e.Handled = true; return; }
                    nRow = StepVisibleRow(sheet, state, nRow, layout.ScrollRows);
                    ScrollBy(layout.ScrollRows, 0);
                    break;
                case Keys.Home:
                    // Home goes to column 0 of the same row; Ctrl+Home goes to the first cell
                    // outside the frozen panes.
                    if (IsCtrl) nRow = sheet.FreezeRows;
                    nColumn = IsCtrl ? sheet.FreezeColumns : 0;
                    break;
                case Keys.End:
                    // Plain End does nothing; Ctrl+End goes to the last data cell.
                    if (!IsCtrl) break;
                    nRow = Math.Max(0, state.LastRow);
                    nColumn = Math.Max(0, state.LastColumn);
                    break;
                case Keys.Tab:
                    // Tab moves right, Shift+Tab left, and neither extends the selection.
                    nColumn += IsExtend ? -1 : 1;
                    IsExtend = false;
                    break;
                case Keys.Return:
                    // Enter moves down a visible row and Shift+Enter up, without extending.
                    nRow = StepVisibleRow(sheet, state, nRow, IsExtend ? -1 : 1);
                    IsExtend = false;
                    break;
                // Ctrl+A selects from A1 to the last data cell, as the corner click does.
                case Keys.A:
                    if (!IsCtrl) return;
                    state.AnchorRow = 0; state.AnchorColumn = 0;
                    Select(Math.Max(0, state.LastRow), Math.Max(0, state.LastColumn), true);
                    e.Handled = true;
                    return;
                // Ctrl+C and Ctrl+Insert both copy.
                case Keys.C:
                case Keys.Insert:
                    if (!IsCtrl) return;
                    CopySelection();
                    e.Handled = true;
                    return;
                // Both the main keyboard and the numeric keypad keys work for zoom.
                case Keys.Oemplus:
                case Keys.Add:
                    if (!IsCtrl) return;
                    SetZoom(m_fZoom + 0.1f);
                    e.Handled = true;
                    return;
                case Keys.OemMinus:
                case Keys.Subtract:
                    if (!IsCtrl) return;
                    SetZoom(m_fZoom - 0.1f);
                    e.Handled = true;
                    return;
                case Keys.D0:
                case Keys.NumPad0:
                    if (!IsCtrl) return;
                    SetZoom(1.0f);
                    e.Handled = true;
                    return;
                default:
                    return;
            }
            // Any key that reaches this point moved the active cell, so the event is marked
            // handled.
            e.Handled = true;
            nRow = Clamp(nRow, 0, state.RowLimit - 1);
            nColumn = Clamp(nColumn, 0, state.ColumnLimit - 1);
            Select(nRow, nColumn, IsExtend);
            // Scrolls only as far as needed, unlike FollowLink which puts the row on top.
            EnsureVisible(nRow, nColumn, false);
        }

        // ---- コンテキストメニュー・クリップボード ----

        void ShowCellMenu(Point location)
        {
            // Works out whether the click lies inside the current selection; a header hit counts
            // as inside on that axis.
            int nRow = 0, nColumn = 0; bool IsHit = false, IsInside = false;
            if (!Lock(delegate
            {
                IsHit = HitTest(location, out nRow, out nColumn);
                if (IsHit && ActiveSheet != null)
                {
                    var state = State(ActiveSheet);
                    int nTop = Math.Min(state.ActiveRow, state.AnchorRow), nBottom = Math.Max(state.ActiveRow, state.AnchorRow);
                    int nLeft = Math.Min(state.ActiveColumn, state.AnchorColumn), nRight = Math.Max(state.ActiveColumn, state.AnchorColumn);
                    IsInside = (nRow == -1 || (nRow >= nTop && nRow <= nBottom))
                            && (nColumn == -1 || (nColumn >= nLeft && nColumn <= nRight));
                }
            })) return;
            if (!IsHit) return;
            // A right-click outside the selection moves it to the clicked cell; inside keeps it,
            // so Copy applies to the whole range.
            if (!IsInside && nRow >= 0 && nColumn >= 0) Select(nRow, nColumn, false);
            // The menu is built once; its items call the same methods as the keyboard shortcuts.
            if (m_cellMenu == null)
            {
                m_cellMenu = new ContextMenuStrip();
                var itemCopy = new ToolStripMenuItem(Messages.Message(10400), null, delegate { CopySelection(); });
                itemCopy.ShortcutKeyDisplayString = "Ctrl+C";
                var itemAll = new ToolStripMenuItem(Messages.Message(10401), null, delegate { SelectAllCells(); });
                itemAll.ShortcutKeyDisplayString = "Ctrl+A";
                var itemZoomIn = new ToolStripMenuItem(Messages.Message(10402), null, delegate { SetZoom(m_fZoom + 0.1f); });
                itemZoomIn.ShortcutKeyDisplayString = "Ctrl++";
                var itemZoomOut = new ToolStripMenuItem(Messages.Message(10403), null, delegate { SetZoom(m_fZoom - 0.1f); });
                itemZoomOut.ShortcutKeyDisplayString = "Ctrl+-";
                var itemZoomReset = new ToolStripMenuItem(Messages.Message(10404), null, delegate { SetZoom(1.0f); });
                itemZoomReset.ShortcutKeyDisplayString = "Ctrl+0";
                m_cellMenu.Items.AddRange(new ToolStripItem[] { itemCopy, itemAll, new ToolStripSeparator(), itemZoomIn, itemZoomOut, itemZoomReset });
            }
            m_cellMenu.Show(this, location);
        }

        /// <summary>シート内のすべてのセルを選択する。</summary>
        public void SelectAllCells()
        {
            SheetState state = null;
            // Returns without a sheet or when the lock is busy, leaving the selection unchanged.
            if (ActiveSheet == null || !Lock(delegate { state = State(ActiveSheet); })) return;
            state.AnchorRow = 0; state.AnchorColumn = 0;
            Select(Math.Max(0, state.LastRow), Math.Max(0, state.LastColumn), true);
        }

        /// <summary>選択範囲をクリップボードへコピーする。</summary>
        public void CopySelection()
        {
            // Copies the selection as tab-separated display text, one line per visible row.
            var sheet = ActiveSheet;
            if (sheet == null) return;
            string strText = null;
            bool IsTooLarge = false;
            Lock(delegate
            {
                var state = State(sheet);
                int nTop = Math.Min(state.ActiveRow, state.AnchorRow);
                // The range is cut at the data's last row and column. Example: rows 5 to 500 with
                // last data row 40 copies rows 5 to 40; a selection wholly below the data copies
                // just its top row.
                int nBottom = Math.Min(Math.Max(state.ActiveRow, state.AnchorRow), Math.Max(state.LastRow, nTop));
                int nLeft = Math.Min(state.ActiveColumn, state.AnchorColumn);
                int nRight = Math.Min(Math.Max(state.ActiveColumn, state.AnchorColumn), Math.Max(state.LastColumn, nLeft));
                // The size check runs before any text is built and aborts the copy.
                if ((long)(nBottom - nTop + 1) * (nRight - nLeft + 1) > MAX_COPY_CELLS) { IsTooLarge = true; return; }
                var sb = new StringBuilder();
                for (int nRow = nTop; nRow <= nBottom; nRow++)
                {
                    // Rows hidden by the filter are left out of the copy.
                    if (IsFilterHidden(state, nRow)) continue;
                    var row = sheet.GetRow(nRow);
                    for (int nColumn = nLeft; nColumn <= nRight; nColumn++)
                    {
                        // The tab goes before every cell but the first, even for empty cells, so
                        // the columns line up.
                        if (nColumn > nLeft) sb.Append('\t');
                        object value = row != null ? row.GetValue(nColumn) : null;
                        if (value == null) continue;
                        var format = m_workbook.Styles.GetCellFormat(StyleOf(state, row, nColumn), m_colors);
                        Color NumberColor;
                        string strCell = DisplayText(value, format, out NumberColor);
                        // Fields containing a tab, newline or quote are quoted and their quotes
                        // doubled: He said "hi" becomes "He said ""hi""".
                        if (strCell.IndexOf('\t') >= 0 || strCell.IndexOf('\n') >= 0 || strCell.IndexOf('"') >= 0)
                            strCell = "\"" + strCell.Replace("\"", "\"\"") + "\"";   // 貼り付け先での欄の区切りを保つ
                        sb.Append(strCell);
                    }
                    // Every row ends with CRLF, including the last.
                    sb.Append("\r\n");
                }
                strText = sb.ToString();
            });
            // The message is shown after the lock is released.
            if (IsTooLarge)
            {
                MessageBox.Show(FindForm(), Messages.Message(10371), FindForm() != null ? FindForm().Text : "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!string.IsNullOrEmpty(strText))
            {
                // A clipboard held by another process throws ExternalException, and the copy is
                // then dropped.
                try { Clipboard.SetText(strText); }
                catch (System.Runtime.InteropServices.ExternalException) { }
            }
        }

        // ---- 列フィルター ----

        static bool IsFilterHidden(SheetState state, int nRow)
        {
            var array = state.FilterHidden;
            // Rows past the end of the array, or any row without a filter, are visible.
            return array != null && nRow < array.Length && array[nRow];
        }

        static bool IsInFilterRange(XSheet sheet, int nRow)
        {
            var range = sheet.AutoFilter;
            // Row1 is the header row of the filter range, so it is excluded and data rows run from
            // Row1 + 1 to Row2.
            return range != null && range.Row1 < nRow && nRow <= range.Row2;
        }

        /// <summary>非表示の行を飛ばして nDelta 行移動する。</summary>
        int StepVisibleRow(XSheet sheet, SheetState state, int nRow, int nDelta)
        {
            // Without a filter this is plain addition and may go out of range; callers clamp the
            // result.
            if (state.FilterHidden == null || nDelta == 0) return nRow + nDelta;
            int nStep = Math.Sign(nDelta);
            int nLeft = Math.Abs(nDelta), nCurrent = nRow, nMax = state.RowLimit - 1;
            while (nLeft > 0)
            {
                // Each step skips hidden rows. Example: rows 3 and 4 hidden, one step down from 2
                // lands on 5.
                int nNext = nCurrent + nStep;
                while (0 <= nNext && nNext <= nMax && IsFilterHidden(state, nNext)) nNext += nStep;
                // At an edge the walk stops at the last visible row it reached, so a large step
                // returns the farthest row possible.
                if (nNext < 0 || nNext > nMax) break;
                nCurrent = nNext;
                nLeft--;
            }
            return nCurrent;
        }

        static bool HasValue(XSheet sheet, int nRow, int nColumn)
        {
            var row = sheet.GetRow(nRow);
            object value = row != null ? row.GetValue(nColumn) : null;
            // An empty string counts as no value for Ctrl+arrow jumps.
            return value != null && !(value is string && ((string)value).Length == 0);
        }

        /// <summary>Ctrl＋矢印キー: 値のある端・値の切れ目へ移り、最終行からはみ出さない。</summary>
        int CtrlJumpRow(XSheet sheet, SheetState state, int nRow, int nColumn, int nStep)
        {
            // The edge is row 0 going up or the last data row going down; a jump never leaves that
            // range.
            int nEdge = nStep < 0 ? 0 : Math.Max(0, state.LastRow);
            if (nStep < 0 && nRow <= nEdge || nStep > 0 && nRow >= nEdge) return nRow;
            int nNext = StepVisibleRow(sheet, state, nRow, nStep);
            if (nNext == nRow) return nRow;
            // Inside a run of values the jump goes to the run's last cell before a gap or the
            // edge. Example: values in rows 2 to 5 and 9, from 2 downward gives 5.
            if (HasValue(sheet, nRow, nColumn) && HasValue(sheet, nNext, nColumn))
            {
                int nCurrent = nNext;
                while (true)
                {
                    int nLook = StepVisibleRow(sheet, state, nCurrent, nStep);
                    if (nLook == nCurrent || (nStep > 0 && nLook > nEdge) || (nStep < 0 && nLook < nEdge) || !HasValue(sheet, nLook, nColumn)) return nCurrent;
                    nCurrent = nLook;
                }
            }
            // Otherwise it scans to the next value, or stops at the edge when none is found. From
            // 5 in the example the jump gives 9.
            int nScan = nNext;
            while (true)
            {
                if (HasValue(sheet, nScan, nColumn)) return nScan;
                int nLook = StepVisibleRow(sheet, state, nScan, nStep);
                // Going down the result is capped at the last data row; going up it stops at the
                // last row reached.
                if (nLook == nScan || (nStep > 0 && nLook > nEdge) || (nStep < 0 && nLook < nEdge))
                    return nStep < 0 ? nScan : Math.Min(nScan, nEdge);
                nScan = nLook;
            }
        }

        /// <summary>
        /// The column version of CtrlJumpRow; hidden columns are not skipped.
        /// </summary>
        static int CtrlJumpColumn(XSheet sheet, SheetState state, int nRow, int nColumn, int nStep)
        {
            int nEdge = nStep < 0 ? 0 : Math.Max(0, state.LastColumn);
            if (nStep < 0 && nColumn <= nEdge || nStep > 0 && nColumn >= nEdge) return nColumn;
            int nNext = nColumn + nStep;
            // Within a run it walks while the next cell has a value, up to the edge or the start
            // column, whichever is larger.
            if (HasValue(sheet, nRow, nColumn) && HasValue(sheet, nRow, nNext))
            {
                int nCurrent = nNext;
                while (nCurrent + nStep >= 0 && nCurrent + nStep <= Math.Max(nEdge, nColumn) && HasValue(sheet, nRow, nCurrent + nStep)) nCurrent += nStep;
                return nCurrent;
            }
            int nScan = nNext;
            while (true)
            {
                if (HasValue(sheet, nRow, nScan)) return nScan;
                // Stepping from before the edge always reaches the edge, so the scan ends there
                // when no value is found.
                if (nScan == nEdge) return nScan;
                nScan += nStep;
            }
        }

        /// <summary>フィルター用にセルの表示用文字列に変換する。空のセルは FILTER_BLANK。</summary>
        string FilterText(XSheet sheet, SheetState state, XRow row, int nColumn)
        {
            object value = row != null ? row.GetValue(nColumn) : null;
            // Empty cells and cells whose display text is empty both map to the blank marker.
            if (value == null) return FILTER_BLANK;
            var format = m_workbook.Styles.GetCellFormat(StyleOf(state, row, nColumn), m_colors);
            Color NumberColor;
            string strText = DisplayText(value, format, out NumberColor);
            // Values compare by displayed text, so numbers that display alike form one filter
            // value.
            return strText.Length > 0 ? strText : FILTER_BLANK;
        }

        /// <summary>指定した列のフィルターを適用して行ごとの非表示情報を作る。</summary>
        void ApplyFilters(XSheet sheet, SheetState state)
        {
            var range = sheet.AutoFilter;
            // No filter range, or no chosen values, means no row is hidden.
            if (range == null || state.Filters.Count == 0) { state.FilterHidden = null; return; }
            // Filtering stops at the range end or the last data row, whichever comes first, so the
            // array never covers blank rows after the data.
            int nLast = Math.Min(range.Row2, Math.Max(state.LastRow, range.Row1));
            var hidden = new bool[Math.Max(nLast + 1, 1)];
            for (int nRow = range.Row1 + 1; nRow <= nLast; nRow++)
            {
                var row = sheet.GetRow(nRow);
                foreach (var pair in state.Filters)
                {
                    // A row is hidden when any filtered column's text is missing from its set, so
                    // the filters of several columns must all match.
                    if (!pair.Value.Contains(FilterText(sheet, state, row, pair.Key)))
                    {
                        hidden[nRow] = true;
                        break;
                    }
                }
            }
            state.FilterHidden = hidden;
        }

        void DrawFilterButtons(Graphics g, ViewLayout layout)
        {
            // Buttons are rebuilt each paint; with no filter range none are clickable.
            m_filterButtons.Clear();
            var range = layout.Sheet.AutoFilter;
            // Buttons are drawn only when the header row of the filter range is on screen.
            if (range == null) return;
            Span row1 = new Span();
            bool HasRow1 = false;
            foreach (var row in layout.Rows)
            {
                if (row.Index != range.Row1) continue;
                row1 = row;
                HasRow1 = true;
            }
            if (!HasRow1) return;
            // 16 pixels at 96 dpi and zoom 1, limited by the row height minus 2, but never under
            // 10.
            int nSize = Math.Max(10, Math.Min(row1.Size - 2, (int)Math.Round(16 * m_fDpi / 96 * m_fZoom)));
            foreach (var col in layout.Columns)
            {
                // Columns narrower than the button plus 2 pixels get no button.
                if (col.Index < range.Column1 || col.Index > range.Column2 || col.Size < nSize + 2) continue;
                var button = new Rectangle(col.Start + col.Size - nSize - 2, row1.Start + (row1.Size - nSize) / 2, nSize, nSize);
                // Filtered columns get a blue button with a funnel, and the others a plain down
                // arrow.
                bool IsFiltered = layout.State.Filters.ContainsKey(col.Index);
                g.FillRectangle(IsFiltered ? Brushes.LightSkyBlue : SystemBrushes.Control, button);
                g.DrawRectangle(SystemPens.ControlDark, button.Left, button.Top, button.Width - 1, button.Height - 1);
                int cx = button.Left + button.Width / 2, cy = button.Top + button.Height / 2;
                int nArrow = Math.Max(2, nSize / 4);
                if (IsFiltered)
                {
                    // 絞込み中を示す漏斗形
                    g.FillPolygon(Brushes.Black, new[] { new Point(cx - nArrow - 1, cy - nArrow), new Point(cx + nArrow + 1, cy - nArrow), new Point(cx + 1, cy), new Point(cx + 1, cy + nArrow + 1), new Point(cx - 1, cy + nArrow + 1), new Point(cx - 1, cy) });
                }
                else
                {
                    g.FillPolygon(Brushes.Black, new[] { new Point(cx - nArrow, cy - nArrow / 2), new Point(cx + nArrow + 1, cy - nArrow / 2), new Point(cx, cy + nArrow / 2 + 1) });
                }
                m_filterButtons.Add(new KeyValuePair<int, Rectangle>(col.Index, button));
            }
        }

        /// <summary>
        /// Lists the column's values with counts, shows the popup, applies the chosen set and
        /// refreshes the view.
        /// </summary>
        void ShowFilterPopup(int nColumn, Rectangle button)
        {
            var sheet = ActiveSheet;
            if (sheet == null || sheet.AutoFilter == null) return;
            // Ordinal comparison keeps values that differ only by case or culture apart.
            var values = new Dictionary<string, int>(StringComparer.Ordinal);
            HashSet<string> current = null;
            SheetState state = null;
            if (!Lock(delegate
            {
                state = State(sheet);
                var range = sheet.AutoFilter;
                // Scans the same rows that ApplyFilters filters.
                int nLast = Math.Min(range.Row2, Math.Max(state.LastRow, range.Row1));
                for (int nRow = range.Row1 + 1; nRow <= nLast; nRow++)
                {
                    var row = sheet.GetRow(nRow);
                    // 自分以外の列の絞込みを満たす行に限って値の一覧を作る
                    bool inScope = true;
                    foreach (var pair in state.Filters)
                        if (pair.Key != nColumn && !pair.Value.Contains(FilterText(sheet, state, row, pair.Key))) { inScope = false; break; }
                    if (!inScope) continue;
                    // Counts only rows that pass every other column's filter, so the list offers
                    // what can still be shown together with them.
                    string strText = FilterText(sheet, state, row, nColumn);
                    int nCount; values.TryGetValue(strText, out nCount); values[strText] = nCount + 1;
                }
                // Current is null when this column is not filtered yet.
                state.Filters.TryGetValue(nColumn, out current);
            })) return;

            // The dialog runs after the lock is released, so other users of SyncRoot are not
            // blocked while it is open.
            using (var popup = new XFilterPopup(values, current, Messages.Message(10372), FILTER_BLANK))
            {
                var pt = PointToScreen(new Point(button.Left, button.Bottom + 1));
                var screen = Screen.FromControl(this).WorkingArea;
                // The popup opens below the button but is moved to stay inside the screen's
                // working area.
                popup.Location = new Point(Math.Max(screen.Left, Math.Min(pt.X, screen.Right - popup.Width)), Math.Max(screen.Top, Math.Min(pt.Y, screen.Bottom - popup.Height)));
                if (popup.ShowDialog(FindForm()) != DialogResult.OK) return;
                Lock(delegate
                {
                    // A null selection removes the column's filter; anything else replaces the
                    // allowed set.
                    if (popup.Selected == null)
                        state.Filters.Remove(nColumn);
                    else
                        state.Filters[nColumn] = popup.Selected;
                    ApplyFilters(sheet, state);
                    // If the top visible row became hidden, the view moves to the next visible
                    // row.
                    if (IsFilterHidden(state, state.TopRow)) state.TopRow = Clamp(StepVisibleRow(sheet, state, state.TopRow, 1), sheet.FreezeRows, state.RowLimit - 1);
                    // An active cell in a hidden row moves, together with the anchor, to the
                    // filter's header row.
                    if (IsFilterHidden(state, state.ActiveRow)) state.ActiveRow = state.AnchorRow = sheet.AutoFilter.Row1;
                });
            }
            // Row counts changed, so scroll bars, formula bar and drawing are refreshed after the
            // lock.
            UpdateScrollBars();
            UpdateFormulaBar();
            Invalidate();
        }

        /// <summary>オートフィルターの絞込みを解除する。</summary>
        public void ClearFilters()
        {
            var sheet = ActiveSheet;
            if (sheet == null) return;
            // Clearing the sets makes ApplyFilters drop FilterHidden, so every row shows again.
            Lock(delegate { var state = State(sheet); state.Filters.Clear(); ApplyFilters(sheet, state); });
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>
        /// Repaints when focus arrives.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
    }
}
