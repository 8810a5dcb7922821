/*
 * Keeps a worksheet in memory as a list of sparse rows. Each row holds sorted parallel arrays of
 * column index, value and style number, so memory is used only by cells that carry a value or a
 * style. XSheet turns row and column calls into XRow lookups and normalizes values to string,
 * double, bool, DateTime or XFormula. It resolves a cell's effective style by falling back from
 * cell, to row, to column. XRange is a rectangle over a sheet: its getters read only the top-left
 * cell, while its setters loop over every cell and call back into XSheet. XFont, XInterior and
 * XBorder turn property writes on a range into style changes, and XWindowInfo writes freeze counts
 * back into its sheet.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XSheet はシートの内部表現を担当します。
	/// </summary>
	public class XSheet
	{
		/// <summary>エクセルのシートの最大行数。これを超えるワークブックはテキストで保存します。</summary>
		public const int MAX_ROWS = 1048576;

		/// <summary>シートが持てる最大行数（画面表示の上限と同じ）</summary>
		public const int MAX_SHEET_ROWS = 100000000;

		/// <summary>シートが持つ最大列数</summary>
		public const int MAX_COLUMNS = 16384;

		/// <summary>このシートが所属するワークブック</summary>
		public readonly XWorkbook Workbook;

		/// <summary>シート名</summary>
		public string Name;

		/// <summary>列のシート属性一覧</summary>
		public readonly List<XColumn> Columns = new List<XColumn>();

		/// <summary>ウィンドウ枠の固定を行う行数</summary>
		public int FreezeRows;

		/// <summary>ウィンドウ枠を固定を行う列数</summary>
		public int FreezeColumns;

		/// <summary>フィルター範囲</summary>
		public XRange AutoFilter;

		/// <summary>既定の行の高さ</summary>
		public double DefaultRowHeight = 13.5;

		/// <summary>スクロール位置とウィンドウ枠の固定</summary>
		public readonly XWindowInfo WindowInfo;

		/// <summary>シート内へのハイパーリンク一覧</summary>
		public readonly List<XHyperlink> Hyperlinks = new List<XHyperlink>();

		/// <summary>シートが持つ行一覧</summary>
		private readonly List<XRow> m_rows = new List<XRow> { };

		/// <summary>新規のシートを作成します</summary>
		/// <param name="workbook">シートが所属するワークブック</param>
		/// <param name="strName">シート名</param>
		internal XSheet(XWorkbook workbook, string strName)
		{
			// WindowInfo gets this sheet so that its FreezePanes setter writes into this sheet's
			// FreezeRows and FreezeColumns.
			Workbook = workbook;
			Name = strName;
			WindowInfo = new XWindowInfo(this);
		}

		/// <summary>行数を取得します</summary>
		public int RowCount { get { return m_rows.Count; } }

		/// <summary>指定された行のオブジェクトを取得します</summary>
		/// <param name="nRow">行位置</param>
		/// <returns>XRow</returns>
		public XRow GetRow(int nRow)
		{
			// Returns null for a row past the end of the list, and also for a slot inside the list
			// that GetOrAddRow padded with null, so callers must check for null.
			if (nRow >= m_rows.Count)
				return null;

			return m_rows[nRow];
		}

		/// <summary>指定された行のオブジェクトを行が無ければ行も含めて作成して返します</summary>
		/// <param name="nRow">行位置</param>
		/// <returns>シートの行</returns>
		public XRow GetOrAddRow(int nRow)
		{
			// The bound is MAX_SHEET_ROWS, not MAX_ROWS, so a sheet can hold more rows than an
			// xlsx file allows; XWorkbook.IsOverExcelLimit detects that case.
			if (nRow < 0 || nRow >= MAX_SHEET_ROWS)
				throw new ArgumentOutOfRangeException("nRow", nRow, "row");

			// Pads with null placeholders so that the list index equals the row number; asking for
			// row 5 on an empty sheet adds six slots, and only the last one gets an XRow.
			while (m_rows.Count <= nRow)
				m_rows.Add(null);

			var row = m_rows[nRow];
			if (row == null)
			{
				row = new XRow { };
				m_rows[nRow] = row;
			}

			return row;
		}

		/// <summary>指定されたセルの値を取得します</summary>
		/// <param name="nRow">行位置</param>
		/// <param name="nColumn">列位置</param>
		/// <returns>値</returns>
		public object GetValue(int nRow, int nColumn)
		{
			var row = GetRow(nRow);
			return row != null ? row.GetValue(nColumn) : null;
		}

		/// <summary>指定されたセルに値を設定します</summary>
		/// <param name="nRow">行位置</param>
		/// <param name="nColumn">列位置</param>
		/// <param name="value">値</param>
		public void SetValue(int nRow, int nColumn, object value)
		{
			// The column is checked even when clearing, so an out-of-range column always throws;
			// the row is range-checked only when GetOrAddRow has to create one.
			CheckColumn(nColumn);

			// A null value clears the cell without creating a row, so clearing never grows the row
			// list.
			if (value == null)
			{
				var row = GetRow(nRow);
				if (row != null)
					row.SetValue(nColumn, null);
			}
			else
				GetOrAddRow(nRow).SetValue(nColumn, Normalize(value));
		}

		/// <summary>指定されたセルの Style を取得します</summary>
		/// <param name="nRow">行位置</param>
		/// <param name="nColumn">列位置</param>
		/// <returns>セルの Style 番号</returns>
		public int GetStyle(int nRow, int nColumn)
		{
			// Fallback order is cell style, then row Style, then the first XColumn covering the
			// column, then 0; a cell without its own style in a row with Style 3 yields 3.
			var row = GetRow(nRow);
			int nStyle = row != null ? row.GetStyle(nColumn) : -1;
			if (nStyle >= 0)
				return nStyle;

			if (row != null && row.Style >= 0)
				return row.Style;

			var column = FindColumn(nColumn);
			// A column Style of -1 means unset, so such a column falls through to the default
			// style 0.
			if (column == null || column.Style < 0)
				return 0;
			return column.Style;
		}

		/// <summary>指定されたセルの Style 番号を設定します</summary>
		/// <param name="nRow">行位置</param>
		/// <param name="nColumn">列位置</param>
		/// <param name="nStyle">Style 番号</param>
		public void SetStyle(int nRow, int nColumn, int nStyle)
		{
			CheckColumn(nColumn);
			// The row is created even when nStyle is negative, although XRow.SetStyle inserts no
			// entry for a negative style on a missing cell.
			GetOrAddRow(nRow).SetStyle(nColumn, nStyle);
		}

		/// <summary>全てのセルからなる一つの範囲を取得します</summary>
		/// <value>範囲</value>
		public XRange Cells { get { return new XRange(this, 0, 0, XSheet.MAX_ROWS - 1, XSheet.MAX_COLUMNS - 1); } }

		/// <summary>このシートをアクティブにします</summary>
		public void Select()
		{
			Workbook.ActiveSheet = this;
		}

		/// <summary>指定されたセルを表す範囲を取得します</summary>
		/// <param name="nRow">行位置</param> 
		/// <param name="nColumn">列位置</param> 
		/// <returns>範囲</returns>
		public XRange this[int nRow, int nColumn] { get { return new XRange(this, nRow, nColumn, nRow, nColumn); } }

		/// <summary>指定された範囲を表す範囲を取得します</summary>
		/// <param name="nRow1">範囲の一つ目の角の行位置</param> 
		/// <param name="nColumn1">範囲の一つ目の角の列位置</param> 
		/// <param name="nRow2">範囲の二つ目の角の行位置</param> 
		/// <param name="nColumn2">範囲の二つ目の角の列位置</param> 
		/// <returns>範囲</returns>
		public XRange this[int nRow1, int nColumn1, int nRow2, int nColumn2] { get { return new XRange(this, nRow1, nColumn1, nRow2, nColumn2); } }

		/// <summary>指定された列に一致する列のシート属性を取得します</summary>
		/// <param name="nColumn">列位置</param>
		/// <returns>列属性。存在しない時は null を返します。</returns>
		public XColumn FindColumn(int nColumn)
		{
			// Linear scan that returns the first entry whose Min..Max contains the column. The
			// ColumnWidth setter splits ranges rather than adding overlapping ones; if entries
			// overlap anyway, list order decides which one wins.
			foreach (var column in Columns)
			{
				if (column.Min <= nColumn && nColumn <= column.Max)
					return column;
			}
			return null;
		}

		/// <summary>指定された行のセルの値と Style をクリアします</summary>
		/// <param name="nRow">行位置</param>
		public void ClearRow(int nRow)
		{
			// The XRow object and its Height and Style stay; only its cell entries are dropped by
			// XRow.Clear.
			var row = GetRow(nRow);
			if (row != null)
				row.Clear();
		}

		/// <summary>列位置の妥当性をチェックします</summary>
		/// <param name="nColumn">列位置</param>
		private static void CheckColumn(int nColumn)
		{
			// Valid columns are 0 through 16383.
			if (nColumn < 0 || nColumn >= MAX_COLUMNS)
				throw new ArgumentOutOfRangeException("nColumn", nColumn, "column");
		}

		/// <summary>利用できる型に揃えます</summary>
		/// <param name="value">値</param>
		/// <returns>正規化後の値</returns>
		private static object Normalize(object value)
		{
			// These are the exact types that XlsxWriter.WriteCell knows how to write, so they pass
			// through unchanged.
			if (value is string || value is double || value is bool || value is DateTime || value is XFormula)
				return value;
			// Integral types, float and decimal become double; int 42 becomes 42.0, which the
			// writer emits as "42". Any other type, such as char or an enum, falls through to
			// ToString and is stored as text.
			if (value is Int32 || value is Int64 || value is Int16 || value is byte || value is float || value is decimal || value is UInt32 || value is UInt64)
				return Convert.ToDouble(value);
			return value.ToString();
		}
	}

	/// <summary>
	/// XRow クラスは、XSheet の行の内部表現を担当します。
	/// </summary>
	public class XRow
	{
		/// <summary>疎な列位置一覧</summary>
		private int[] m_columns = new int[4];

		/// <summary>疎な列位置に対応する値一覧</summary>
		private object[] m_values = new object[4];

		/// <summary>疎な列位置に対応する Style 番号一覧</summary>
		private int[] m_styles = new int[4];

		/// <summary>m_columns, m_values, m_styles に格納されている値の数</summary>
		private int m_nCount;

		/// <summary>行の高さ</summary>
		public double Height = -1;

		/// <summary>行の Style 番号</summary>
		public int Style = -1;

		/// <summary>要素数を取得します</summary>
		public int Count { get { return m_nCount; } }

		/// <summary>i 番目の要素が表す列位置を取得します</summary>
		/// <param name="i">番号</param>
		/// <returns>列位置</returns>
		public int ColumnAt(int i)
		{
			// Valid for i from 0 to Count - 1 only; the backing arrays may be longer than Count.
			return m_columns[i];
		}

		/// <summary>i 番目の要素が表す値を取得します</summary>
		/// <param name="i">番号</param>
		/// <returns>値</returns>
		public object ValueAt(int i)
		{
			return m_values[i];
		}

		/// <summary>i 番目の要素が表す Style 番号を取得します</summary>
		/// <param name="i">番号</param>
		/// <returns>Style 番号</returns>
		public int StyleAt(int i)
		{
			return m_styles[i];
		}

		/// <summary>指定された列位置の値を取得します</summary>
		/// <param name="nColumn">列位置</param>
		/// <returns>値</returns>
		public object GetValue(int nColumn)
		{
			// Find returns the slot index when the column is present, and a negative complement
			// otherwise.
			int i = Find(nColumn);
			return i >= 0 ? m_values[i] : null;
		}

		/// <summary>指定された列位置のセルの Style 番号を取得します</summary>
		/// <param name="nColumn">列位置</param>
		/// <returns>Style 番号。一致する要素が見付からなかった場合は -1 を返します。</returns>
		public int GetStyle(int nColumn)
		{
			int i = Find(nColumn);
			return i >= 0 ? m_styles[i] : -1;
		}

		/// <summary>指定された列位置に値を設定します</summary>
		/// <param name="nColumn">列位置</param>
		/// <param name="value">値</param>
		public void SetValue(int nColumn, object value)
		{
			// An existing entry is overwritten and then removed if it now has neither value nor
			// style. A missing entry is inserted only for a non-null value, at the insertion point
			// ~i and with style -1.
			int i = Find(nColumn);
			if (i >= 0)
			{
				m_values[i] = value;
				RemoveIfEmpty(i);
			}
			else if (value != null)
				Insert(~i, nColumn, value, -1);
		}

		/// <summary>指定された列に Style 番号を設定します</summary>
		/// <param name="nColumn">列位置</param>
		/// <param name="nStyle">Style 番号</param>
		public void SetStyle(int nColumn, int nStyle)
		{
			// Mirrors SetValue: an existing entry gets the style and may be removed; a missing
			// entry is added only for a style of 0 or more, with a null value.
			int i = Find(nColumn);
			if (i >= 0)
			{
				m_styles[i] = nStyle;
				RemoveIfEmpty(i);
			}
			else if (nStyle >= 0)
				Insert(~i, nColumn, null, nStyle);
		}

		/// <summary>行が持つ既存のセルの値と Style をクリアします</summary>
		public void Clear()
		{
			// Values are zeroed so that the row drops its references. Stale column and style
			// numbers left in the arrays are never read, because Count is 0 and Insert writes all
			// three arrays.
			m_nCount = 0;
			Array.Clear(m_values, 0, m_values.Length);
		}

		/// <summary>指定されたセルが値と Style の両方を持たなければ削除します</summary>
		/// <param name="i">ベクトル中の要素の位置</param>
		private void RemoveIfEmpty(int i)
		{
			// An entry is kept while it has either a value or a style of 0 or more.
			if (m_values[i] != null || m_styles[i] >= 0)
				return;

			// Shifts the entries after i left by one; with Count 3 and i 0, two elements move in
			// each array.
			Array.Copy(m_columns, i + 1, m_columns, i, m_nCount - i - 1);
			Array.Copy(m_values, i + 1, m_values, i, m_nCount - i - 1);
			Array.Copy(m_styles, i + 1, m_styles, i, m_nCount - i - 1);
			m_nCount--;
			// Clears the vacated tail slot so the moved value is not referenced twice.
			m_values[m_nCount] = null;
		}

		/// <summary>指定されたインデックスに新たな要素を挿入します</summary>
		/// <param name="i">ベクトル中の要素の挿入位置</param>
		/// <param name="nColumn">列位置</param>
		/// <param name="value">値</param>
		/// <param name="nStyle">Style 番号</param>
		private void Insert(int i, int nColumn, object value, int nStyle)
		{
			// Capacity doubles when full, from 4 to 8 to 16, and all three arrays are resized
			// together to keep them parallel.
			if (m_nCount == m_columns.Length)
			{
				int nNumber = m_columns.Length * 2;
				Array.Resize(ref m_columns, nNumber);
				Array.Resize(ref m_values, nNumber);
				Array.Resize(ref m_styles, nNumber);
			}

			// Opens a gap at i by shifting the tail right; when i equals Count the new entry is
			// simply appended.
			if (i < m_nCount)
			{
				Array.Copy(m_columns, i, m_columns, i + 1, m_nCount - i);
				Array.Copy(m_values, i, m_values, i + 1, m_nCount - i);
				Array.Copy(m_styles, i, m_styles, i + 1, m_nCount - i);
			}

			m_columns[i] = nColumn;
			m_values[i] = value;
			m_styles[i] = nStyle;
			m_nCount++;
		}

		/// <summary>指定された nColumn を要素として持つ位置を求めます</summary>
		/// <param name="nColumn">列</param>
		/// <returns>一致する場合は 0 以上のインデックス。見つからない場合は負なら挿入点。</returns>
		private int Find(int nColumn)
		{
			// Fast path for columns written in ascending order: an empty row, or a column beyond
			// the last stored one, yields ~Count, an insertion at the end without a search.
			if (m_nCount == 0 || m_columns[m_nCount - 1] < nColumn)
				return ~m_nCount;

			// BinarySearch returns the index, or the complement of the insertion point; with
			// columns [2, 5], Find(3) returns ~1, and SetValue inserts at ~(~1) = 1.
			return Array.BinarySearch(m_columns, 0, m_nCount, nColumn);
		}
	}

	/// <summary>
	/// XRange は、指定された長方形の範囲を内部で表現します。
	/// </summary>
	public sealed class XRange
	{
		/// <summary>この範囲が所属するシート</summary>
		public readonly XSheet Sheet;

		/// <summary>位置の一つ目</summary>
		public readonly int Row1, Column1;

		/// <summary>位置の二つ目</summary>
		public readonly int Row2, Column2;

		/// <summary>範囲を作成します</summary>
		/// <param name="sheet">シート</param>
		/// <param name="nRow1">位置の一つ目の行位置</param>
		/// <param name="nColumn1">位置の一つ目の列位置</param>
		/// <param name="nRow2">位置の二つ目の行位置</param>
		/// <param name="nColumn2">位置の二つ目の列位置</param>
		public XRange(XSheet sheet, int nRow1, int nColumn1, int nRow2, int nColumn2)
		{
			// Corners are stored as given. Every setter loops from Row1 to Row2 and from Column1
			// to Column2, so a range with Row1 > Row2 or Column1 > Column2 changes nothing.
			Sheet = sheet;
			Row1 = nRow1;
			Column1 = nColumn1;
			Row2 = nRow2;
			Column2 = nColumn2;
		}

		/// <summary>行位置</summary> 
		/// <value>一つ目の位置の行位置</value> 
		public int Row { get { return Row1; } }
		/// <summary>列位置</summary> 
		/// <value>一つ目の位置の列位置</value> 
		public int Column { get { return Column1; } }

		/// <summary>範囲左上のセルの値</summary> 
		public object Value
		{
			// Only the top-left cell is read, even for a multi-cell range.
			get { return Sheet.GetValue(Row1, Column1); }
			set
			{
				// Writes every cell in the range, and setting null removes values. On Cells this
				// visits all MAX_ROWS × MAX_COLUMNS positions. A two-dimensional array is spread
				// over the range from its top-left cell; cells beyond the array are cleared.
				var array = value as object[,];
				// A 2×2 array set on the 3×3 range (1,1)-(3,3) fills cells (1..2, 1..2); row 3 and
				// column 3 get null. Any non-null cell creates its row on demand.
				for (int i = Row1; i <= Row2; i++)
					for (int j = Column1; j <= Column2; j++)
						Sheet.SetValue(i, j, array == null ? value
							: i - Row1 < array.GetLength(0) && j - Column1 < array.GetLength(1) ? array[i - Row1, j - Column1] : null);
			}
		}

		/// <summary>範囲左上の数式</summary>
		/// <value>文字列</value> 
		public string Formula
		{
			get
			{
				// A formula is returned with its leading "="; any other value goes through
				// Convert.ToString, so an empty cell gives an empty string.
				object value = Value;
				return value is XFormula ? value.ToString() : Convert.ToString(value);
			}
			set
			{
				// XFormula strips one leading "=", so "=SUM(A1)" and "SUM(A1)" store the same
				// formula, and the formula is written to every cell of the range.
				Value = new XFormula(value);
			}
		}

		/// <summary>アドレス</summary>
		/// <value>文字列</value> 
		public string Address
		{
			get
			{
				// A single cell gives "B3"; a range such as (0,0)-(1,1) gives "A1:B2".
				var address = XlsxRef.Cell(Row1, Column1);
				if (Row1 != Row2 || Column1 != Column2)
					address += ":" + XlsxRef.Cell(Row2, Column2);
				return address;
			}
		}

		/// <summary>Style を変更します</summary>
		/// <param name="change">Style の変更内容</param>
		public void ChangeStyle(XStyleChange change)
		{
			// For each cell, the effective style from XSheet.GetStyle and the change go to
			// Styles.Derive, and the result is stored as that cell's own style. This makes every
			// cell in the range carry an explicit entry and creates its row.
			var styles = Sheet.Workbook.Styles;
			for (int i = Row1; i <= Row2; i++)
				for (int j = Column1; j <= Column2; j++)
					Sheet.SetStyle(i, j, styles.Derive(Sheet.GetStyle(i, j), change));
		}

		/// <summary>左上のセルのスタイル</summary>
		internal XStyle TopLeftStyle { get { return Sheet.Workbook.Styles.Get(Sheet.GetStyle(Row1, Column1)); } }

		/// <summary>左上のセルの書式（色を解決したもの）</summary>
		internal XCellFormat TopLeftFormat { get { return Sheet.Workbook.Styles.GetCellFormat(Sheet.GetStyle(Row1, Column1), Sheet.Workbook.Colors); } }

		/// <summary>左上のセルのボールドを取得/設定します</summary>
		public bool Bold
		{
			// Bold is read from the top-left cell only, but setting it changes every cell in the
			// range.
			get { return Sheet.Workbook.Styles.IsBold(Sheet.GetStyle(Row1, Column1)); }
			set { ChangeStyle(new XStyleChange { Bold = value }); }
		}

		/// <summary>範囲左上を基準にしたセルを取得します</summary>
		public XRange this[int nRow, int nColumn]
		{
			// Offsets are relative to the top-left corner; a range starting at (2,3) gives cell
			// (3,4) for [1,1].
			get { return new XRange(Sheet, Row1 + nRow, Column1 + nColumn, Row1 + nRow, Column1 + nColumn); }
		}

		/// <summary>範囲左上を基準にした範囲を取得します</summary>
		public XRange this[int nRow1, int nColumn1, int nRow2, int nColumn2]
		{
			// All four arguments are offsets from Row1 and Column1, not absolute positions.
			get { return new XRange(Sheet, Row1 + nRow1, Column1 + nColumn1, Row1 + nRow2, Column1 + nColumn2); }
		}

		/// <summary>フォント</summary>
		public XFont Font { get { return new XFont(this); } }

		/// <summary>塗りつぶし</summary>
		public XInterior Interior { get { return new XInterior(this); } }

		/// <summary>罫線</summary>
		public XBorders Borders { get { return new XBorders(this); } }

		/// <summary>左上のセルの表示形式を取得/設定します</summary>
		public string NumberFormat
		{
			// Read from the top-left cell's resolved XStyle.
			get { return TopLeftStyle.NumberFormat; }
			set { ChangeStyle(new XStyleChange { NumberFormat = value }); }
		}

		/// <summary>左上のセルの横位置を取得/設定します</summary>
		public XHAlign HorizontalAlignment
		{
			get
			{
				string str = TopLeftStyle.Horizontal;
				// Any other string, including null, maps to General.
				return str == "left" ? XHAlign.Left : str == "center" ? XHAlign.Center : str == "right" ? XHAlign.Right : XHAlign.General;
			}
			// The enum name is lower-cased, so XHAlign.Center becomes "center", which is one of
			// the strings the getter maps back.
			set { ChangeStyle(new XStyleChange { HorizontalAlignment = value.ToString().ToLowerInvariant() }); }
		}

		/// <summary>範囲の列の幅（文字数）を取得/設定します</summary>
		public double ColumnWidth
		{
			get
			{
				// Only the first column of the range is consulted; 8.43 is returned when no
				// XColumn covers it.
				var column = Sheet.FindColumn(Column1);
				return column != null ? column.Width : 8.43;
			}
			set
			{
				// Each column gets its own single-column XColumn entry carrying the new width.
				for (int j = Column1; j <= Column2; j++)
				{
					var column = Sheet.FindColumn(j);
					if (column == null)
					{
						// A new column has Style -1, so GetStyle and the writer fall back past it
						// to style 0.
						column = new XColumn { Min = j, Max = j, Style = -1 };
						Sheet.Columns.Add(column);
					}
					else if (column.Min != j || column.Max != j)
					{
						// A wider range is split around j, so that the col elements never overlap.
						Sheet.Columns.Remove(column);
						// Splitting columns 2..6 at j = 4 leaves 2..3 and 5..6 with the old width,
						// style and hidden flag, and adds a new entry for 4..4.
						if (column.Min < j) Sheet.Columns.Add(new XColumn { Min = column.Min, Max = j - 1, Width = column.Width, Style = column.Style, Hidden = column.Hidden });
						if (column.Max > j) Sheet.Columns.Add(new XColumn { Min = j + 1, Max = column.Max, Width = column.Width, Style = column.Style, Hidden = column.Hidden });
						// The new single-column entry keeps the old Style and Hidden; its width is
						// assigned just below.
						column = new XColumn { Min = j, Max = j, Style = column.Style, Hidden = column.Hidden };
						Sheet.Columns.Add(column);
					}
					column.Width = value;
				}
			}
		}

		/// <summary>範囲の行全体</summary>
		public XRange EntireRow { get { return new XRange(Sheet, Row1, 0, Row2, XSheet.MAX_COLUMNS - 1); } }

		/// <summary>範囲の行の値と Style をクリアします（行全体の範囲のとき）。それ以外はセルの値だけをクリアします。</summary>
		public void ClearContents()
		{
			// A full-width range drops every cell entry of its rows, styled ones included, while
			// keeping each row's own Style and Height. Any other range sets its values to null,
			// which keeps cell entries that still carry a style.
			if (Column1 == 0 && Column2 == XSheet.MAX_COLUMNS - 1)
			{
				for (int i = Row1; i <= Row2; i++)
					Sheet.ClearRow(i);
			}
			else
				Value = null;
		}

		/// <summary>この範囲にオートフィルターを設定します</summary>
		public void AutoFilter()
		{
			// The range is stored by reference; the writer emits its Address in the sheet and a
			// hidden _xlnm._FilterDatabase name in the workbook.
			Sheet.AutoFilter = this;
		}

		/// <summary>この範囲のシートをアクティブにします</summary>
		public void Select()
		{
			// Same effect as XSheet.Select.
			Sheet.Workbook.ActiveSheet = Sheet;
		}
	}

	/// <summary>範囲のフォント</summary>
	public sealed class XFont
	{
		private readonly XRange m_range;
		internal XFont(XRange range) { m_range = range; }

		/// <summary>
		/// Delegates to XRange.Bold, so reading uses the top-left cell and writing changes the
		/// whole range.
		/// </summary>
		public bool Bold
		{
			get { return m_range.Bold; }
			set { m_range.Bold = value; }
		}

		public XUnderline Underline
		{
			// Underline is stored as a flag; any value other than None is written as underlined
			// and is read back as Single.
			get { return m_range.TopLeftStyle.Underline ? XUnderline.Single : XUnderline.None; }
			set { m_range.ChangeStyle(new XStyleChange { Underline = value != XUnderline.None }); }
		}

		public Color Color
		{
			// The colour comes from the top-left cell's format with theme colours resolved through
			// the workbook's Colors.
			get { return m_range.TopLeftFormat.FontColor; }
			set { m_range.ChangeStyle(new XStyleChange { FontColor = value }); }
		}
	}

	/// <summary>範囲の塗りつぶし</summary>
	public sealed class XInterior
	{
		private readonly XRange m_range;
		internal XInterior(XRange range) { m_range = range; }

		public Color Color
		{
			// Read from the top-left cell; setting it changes the fill of every cell in the range.
			get { return m_range.TopLeftFormat.FillColor; }
			set { m_range.ChangeStyle(new XStyleChange { FillColor = value }); }
		}
	}

	/// <summary>範囲の罫線一覧</summary>
	public sealed class XBorders
	{
		private readonly XRange m_range;
		internal XBorders(XRange range) { m_range = range; }

		/// <summary>
		/// The index is not used; every index returns an XBorder that acts on the range's bottom
		/// border.
		/// </summary>
		public XBorder this[XBordersIndex index] { get { return new XBorder(m_range); } }
	}

	/// <summary>範囲の下罫線。線の種類と太さから罫線の種類を決めます。</summary>
	public sealed class XBorder
	{
		private readonly XRange m_range;
		internal XBorder(XRange range) { m_range = range; }

		private string CurrentStyle
		{
			// The bottom border style name of the top-left cell.
			get { return m_range.TopLeftStyle.Bottom.Style; }
		}

		public XLineStyle LineStyle
		{
			// Null, empty or "none" reads as None; any other name, "thick" included, reads as
			// Continuous.
			get { return string.IsNullOrEmpty(CurrentStyle) || CurrentStyle == "none" ? XLineStyle.None : XLineStyle.Continuous; }
			// A visible line style writes the name of the current Weight, so a top-left "medium"
			// border stays "medium" across the range.
			set { m_range.ChangeStyle(new XStyleChange { BottomBorderStyle = value == XLineStyle.None ? "none" : StyleName(Weight) }); }
		}

		public XBorderWeight Weight
		{
			// Names other than "thick" and "medium", including empty, read as Thin.
			get { return CurrentStyle == "thick" ? XBorderWeight.Thick : CurrentStyle == "medium" ? XBorderWeight.Medium : XBorderWeight.Thin; }
			// Writing a weight always writes a style name, which also makes the line visible.
			set { m_range.ChangeStyle(new XStyleChange { BottomBorderStyle = StyleName(value) }); }
		}

		public Color Color
		{
			get { return m_range.TopLeftFormat.Bottom.Color; }
			set { m_range.ChangeStyle(new XStyleChange { BottomBorderColor = value }); }
		}

		private static string StyleName(XBorderWeight weight)
		{
			return weight == XBorderWeight.Thick ? "thick" : weight == XBorderWeight.Medium ? "medium" : "thin";
		}
	}

	/// <summary>シートのスクロール位置とウィンドウ枠の固定</summary>
	public sealed class XWindowInfo
	{
		private readonly XSheet m_sheet;
		internal XWindowInfo(XSheet sheet) { m_sheet = sheet; }

		/// <summary>表示の先頭の行と列</summary>
		public int ScrollRow, ScrollColumn;

		/// <summary>ウィンドウ枠の固定に使う行数と列数</summary>
		public int SplitRows, SplitColumns;

		/// <summary>真にすると SplitRows と SplitColumns でウィンドウ枠を固定します</summary>
		public bool FreezePanes
		{
			// Reads the sheet's freeze counts, not SplitRows or SplitColumns.
			get { return m_sheet.FreezeRows > 0 || m_sheet.FreezeColumns > 0; }
			set
			{
				// SplitRows and SplitColumns must be set before FreezePanes is set to true;
				// changing them afterwards has no effect until FreezePanes is set again. Setting
				// false zeroes both counts.
				m_sheet.FreezeRows = value ? SplitRows : 0;
				m_sheet.FreezeColumns = value ? SplitColumns : 0;
			}
		}
	}

	/// <summary>シート内のセルへのハイパーリンク。Location は "#'シート'!A1" の形です。</summary>
	public sealed class XHyperlink
	{
		public int Row;
		public int Column;
		/// <summary>
		/// The writer emits only locations that start with "#", with the "#" removed; Row and
		/// Column are zero-based.
		/// </summary>
		public string Location;
	}
}
