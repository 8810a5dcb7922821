/*
 * Holds a workbook in memory as an ordered list of sheets, one shared style table, optional theme
 * bytes and an active sheet. Sheets are created through AddSheet, because XSheet's constructor is
 * internal, so each one points back to this workbook. SaveAs hands the whole object to XlsxWriter.
 * XFormula keeps formula text without its leading "=" and can pull the location and display text
 * out of a HYPERLINK formula. XColumn describes a zero-based span of columns.
 */
using System;
using System.Collections.Generic;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XWorkbook クラスは、workbook の内部表現を担当します。
	/// </summary>
	public class XWorkbook
	{
		/// <summary>ワークブックのテーマ</summary>
		public byte[] ThemeXml;

		/// <summary>ワークシート一覧</summary>
		public readonly List<XSheet> Sheets = new List<XSheet>();

		/// <summary>ワークブックが持つ Style 一覧</summary>
		public XStyles Styles = new XStyles();

		/// <summary>アクティブなシート。null なら先頭のシートです。</summary>
		public XSheet ActiveSheet;

		/// <summary>テーマ色の解決（ThemeXml から作成します）</summary>
		private XColorResolver m_colors;

		/// <summary>シートを一つ持つ新規のワークブックを作成します</summary>
		public static XWorkbook New()
		{
			var workbook = new XWorkbook();
			workbook.AddSheet("Sheet1");
			return workbook;
		}

		/// <summary>ワークシート一覧（Sheets と同じ）</summary>
		public List<XSheet> Worksheets { get { return Sheets; } }

		/// <summary>色の解決</summary>
		public XColorResolver Colors
		{
			// The resolver is built from ThemeXml on first access and then cached, so later
			// changes to ThemeXml are not seen by it.
			get { return m_colors ?? (m_colors = new XColorResolver(ThemeXml)); }
		}

		/// <summary>エクセルの行数の上限を超えるシートがあれば真（xlsx では保存できません）</summary>
		public bool IsOverExcelLimit
		{
			get
			{
				// RowCount counts the null padding slots too, so this is true as soon as any row
				// index at or above MAX_ROWS has been created.
				foreach (var sheet in Sheets)
					if (sheet.RowCount > XSheet.MAX_ROWS)
						return true;
				return false;
			}
		}

		/// <summary>ログ用の統計（シート数・行数・セル数・Style 数）</summary>
		public string Stats()
		{
			// Rows are counted as list slots, placeholders included; cells are counted as stored
			// entries, each carrying a value, a style or both.
			long nRows = 0, nCells = 0;
			foreach (var sheet in Sheets)
			{
				nRows += sheet.RowCount;
				for (int i = 0; i < sheet.RowCount; i++)
				{
					var row = sheet.GetRow(i);
					if (row != null) nCells += row.Count;
				}
			}
			return "sheets=" + Sheets.Count + " rows=" + nRows + " cells=" + nCells + " styles=" + Styles.Count;
		}

		/// <summary>xlsx ファイルに保存します</summary>
		public void SaveAs(string strPath)
		{
			XlsxWriter.Write(this, strPath);
		}

		/// <summary>新規のシートを追加します</summary>
		/// <param name="strName">シート名</param>
		/// <returns>シート</returns>
		public XSheet AddSheet(string strName)
		{
			var sheet = new XSheet(this, strName);
			Sheets.Add(sheet);
			return sheet;
		}

		/// <summary>指定された名前のシートを取得します</summary>
		/// <param name="strName">シート名</param>
		/// <returns>シート</returns>
		public XSheet this[string strName]
		{
			get
			{
				// Names are compared ordinal and case-insensitive, and the first match in list
				// order wins; null is returned when nothing matches.
				foreach (var sheet in Sheets)
					if (string.Equals(sheet.Name, strName, StringComparison.OrdinalIgnoreCase))
						return sheet;
				return null;
			}
		}
	}

	/// <summary>数式を表します</summary>
	public sealed class XFormula
	{
		/// <summary>先頭の = を除いた数式の文字列</summary>
		public readonly string Text;
		/// <summary>数式を作成します</summary>
		public XFormula(string strText)
		{
			// Only one "=" is removed, so "==A1" becomes "=A1"; null stays null.
			Text = strText != null && strText.StartsWith("=") ? strText.Substring(1) : strText;
		}
		/// <summary>HYPERLINK("場所", 表示) の形の数式から場所と表示を取り出します</summary>
		/// <param name="strText">先頭の = を除いた数式</param>
		/// <param name="strLocation">リンク先</param>
		/// <param name="strDisplay">表示する文字列。省略されていればリンク先</param>
		/// <returns>HYPERLINK の数式なら真</returns>
		public static bool ParseHyperlink(string strText, out string strLocation, out string strDisplay)
		{
			strLocation = strDisplay = null;
			if (strText == null) return false;
			string str = strText.Trim();
			// The prefix check ignores case, and the text must end with ")".
			if (!str.StartsWith("HYPERLINK(", StringComparison.OrdinalIgnoreCase) || !str.EndsWith(")", StringComparison.Ordinal))
				return false;
			// Drops the 10 characters of "HYPERLINK(" and the closing ")", leaving only the
			// argument list.
			str = str.Substring(10, str.Length - 11);
			int i = 0;
			strLocation = Argument(str, ref i);
			if (strLocation == null) return false;
			// When there is no second argument, the display text is the location.
			strDisplay = strLocation;
			// Only one comma after the first argument is followed; any further arguments are
			// ignored.
			if (i < str.Length && str[i] == ',')
			{
				i++;
				string strSecond = Argument(str, ref i);
				if (strSecond != null) strDisplay = strSecond;
			}
			return true;
		}

		/// <summary>文字列リテラル（"" は " ）または数値などの引数を一つ読みます</summary>
		private static string Argument(string str, ref int i)
		{
			while (i < str.Length && str[i] == ' ') i++;
			// Returns null at the end of the input, which makes ParseHyperlink fail when the
			// argument list is empty.
			if (i >= str.Length) return null;
			if (str[i] != '"')
			{
				// An unquoted argument runs up to the next comma and is trimmed.
				int nEnd = str.IndexOf(',', i);
				if (nEnd < 0) nEnd = str.Length;
				string strValue = str.Substring(i, nEnd - i).Trim();
				i = nEnd;
				return strValue;
			}
			var sb = new System.Text.StringBuilder();
			for (i++; i < str.Length; i++)
			{
				// Inside quotes, a doubled "" yields one quote character and a single quote ends
				// the literal; a literal that is never closed runs to the end of the string.
				if (str[i] == '"')
				{
					if (i + 1 < str.Length && str[i + 1] == '"') { sb.Append('"'); i++; continue; }
					i++;
					break;
				}
				sb.Append(str[i]);
			}
			while (i < str.Length && str[i] == ' ') i++;
			return sb.ToString();
		}

		/// <summary>= 付きの数式の文字列表現を取得します</summary>
		public override string ToString()
		{
			return "=" + Text;
		}
	}

	/// <summary>シートの列属性を表します</summary>
	public class XColumn
	{
		/// <summary>1つの cols 要素が表す列範囲の開始位置。0 から始まります。</summary>
		public int Min;

		/// <summary>1つの cols 要素が表す列範囲の終了位置。0 から始まります。</summary>
		public int Max;

		/// <summary>1つの cols 要素が表す列範囲の文字数で表した幅</summary>
		public double Width;

		/// <summary>1つの cols 要素が表す列範囲のスタイル番号。行のスタイルがなければこの列のスタイルが使われます。</summary>
		public int Style;

		/// <summary>1つの cols 要素が表す列範囲が非表示なら真</summary>
		public bool Hidden;
	}
}
