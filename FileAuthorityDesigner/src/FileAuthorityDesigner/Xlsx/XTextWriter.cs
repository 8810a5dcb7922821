/*
 * Writes one sheet of an XWorkbook as tab-separated text, using the active sheet or else the first
 * one. Each row is built in a StringBuilder and ended with CRLF. A formula cell's text comes from
 * FormulaText; any other cell's text comes from XNumberFormat using the cell's number format.
 * Every cell's text then passes through Quote.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XTextWriter は、アクティブなシートをタブ区切りのテキストに出力します。行 i はシートの行 i で、
	/// 値は表示形式に従って表示どおりの文字列になります。
	/// </summary>
	public static class XTextWriter
	{
		/// <summary>ワークブックのアクティブなシートを指定されたパスのファイルに保存します</summary>
		/// <param name="workbook">ワークブック</param>
		/// <param name="strPath">パス</param>
		/// <param name="IsUnicode">真なら UTF-16（Unicode テキスト）、偽なら UTF-8 で保存します。どちらも BOM 付きです。</param>
		public static void Write(XWorkbook workbook, string strPath, bool IsUnicode)
		{
			XSheet sheet = workbook.ActiveSheet ?? (workbook.Sheets.Count > 0 ? workbook.Sheets[0] : null);
			var colors = workbook.Colors;
			// The file is created or overwritten before the sheet check, so a workbook with no
			// sheets still leaves a file with no rows.
			using (var writer = new StreamWriter(strPath, false, IsUnicode ? new UnicodeEncoding(false, true) : new UTF8Encoding(true)))
			{
				if (sheet == null)
					return;
				var line = new StringBuilder();
				for (int i = 0; i < sheet.RowCount; i++)
				{
					line.Clear();
					XRow row = sheet.GetRow(i);
					int nColumn = 0;
					// A missing row still writes an empty line, so line i stays row i; trailing
					// empty cells add no tabs.
					for (int j = 0; row != null && j < row.Count; j++)
					{
						object value = row.ValueAt(j);
						if (value == null) continue;
						// Empty cells between values still take their tab.
						for (; nColumn < row.ColumnAt(j); nColumn++) line.Append('\t');
						Color color;
						// nColumn is not advanced past a value, so after the tab loop it equals
						// this cell's column and the style lookup uses it; values in columns 0 and
						// 3 give "a\t\t\tb".
						string strText = value is XFormula ? FormulaText((XFormula)value)
							: XNumberFormat.Format(value, workbook.Styles.GetCellFormat(sheet.GetStyle(i, nColumn), colors).NumberFormat, out color);
						line.Append(Quote(strText));
					}
					writer.Write(line.ToString());
					writer.Write("\r\n");
				}
			}
		}

		/// <summary>リンクの数式は表示の文字列、それ以外は数式のまま</summary>
		private static string FormulaText(XFormula formula)
		{
			string strLocation, strDisplay;
			return XFormula.ParseHyperlink(formula.Text, out strLocation, out strDisplay) ? strDisplay : formula.ToString();
		}

		/// <summary>タブ・改行・引用符を含む値は、引用符で囲み中の引用符を二重にします</summary>
		private static string Quote(string str)
		{
			// For example, say "x" is written as "say ""x""" including the outer quotes.
			if (str.IndexOf('\t') < 0 && str.IndexOf('\n') < 0 && str.IndexOf('\r') < 0 && str.IndexOf('"') < 0)
				return str;
			return "\"" + str.Replace("\"", "\"\"") + "\"";
		}
	}
}
