/*
 * Builds a worksheet from the first sheet of an optional template workbook. Both public entry
 * points read the template, getting null when the path is empty or the file is missing, and hand
 * it to Copy. Copy adds the sheet and copies the template's column definitions, row heights, cell
 * values and styles. Only a new workbook also takes the template's theme. The result gives the
 * header's size, and the sheet is frozen below it; without a template the header is 8 rows and the
 * column count stays 0.
 */
using System.IO;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XlsxTemplate は、テンプレートのワークブックの先頭シート（見出し）を新しいシートに写します。
	/// テンプレートが無ければ、見出し 8 行の空のシートを作ります。
	/// </summary>
	public static class XlsxTemplate
	{
		/// <summary>テンプレートが無いときの見出しの行数</summary>
		private const int DEFAULT_HEADER_ROWS = 8;

		/// <summary>写したシートと見出しの大きさ</summary>
		public sealed class Result
		{
			public XSheet Sheet;
			public int HeaderRowCount;
			public int HeaderColumnCount;
		}

		/// <summary>テンプレートから新しいワークブックとシートを作ります</summary>
		public static Result NewWorkbook(string strTemplatePath, string strSheetName, int nFreezeColumns)
		{
			return Copy(new XWorkbook(), Read(strTemplatePath), strSheetName, nFreezeColumns, true);
		}

		/// <summary>テンプレートから作ったシートをワークブックに追加します</summary>
		public static Result AddSheet(XWorkbook workbook, string strTemplatePath, string strSheetName, int nFreezeColumns)
		{
			return Copy(workbook, Read(strTemplatePath), strSheetName, nFreezeColumns, false);
		}

		private static XWorkbook Read(string strTemplatePath)
		{
			return !string.IsNullOrEmpty(strTemplatePath) && File.Exists(strTemplatePath) ? XlsxReader.Read(strTemplatePath) : null;
		}

		/// <summary>テンプレートの先頭シートの値・Style・行・列をシートに写し、見出しの下と左の列でウィンドウ枠を固定します</summary>
		private static Result Copy(XWorkbook workbook, XWorkbook template, string strSheetName, int nFreezeColumns, bool IsNew)
		{
			XSheet sheet = workbook.AddSheet(strSheetName);
			var result = new Result { Sheet = sheet, HeaderRowCount = DEFAULT_HEADER_ROWS };
			// A template with no sheets is treated like no template, so the 8-row default stays.
			XSheet source = template != null && template.Sheets.Count > 0 ? template.Sheets[0] : null;
			if (source != null)
			{
				// The theme is copied only into a fresh workbook, so adding a sheet leaves an
				// existing workbook's theme unchanged.
				if (IsNew) workbook.ThemeXml = template.ThemeXml;
				sheet.DefaultRowHeight = source.DefaultRowHeight;
				foreach (XColumn column in source.Columns)
				{
					sheet.Columns.Add(new XColumn
					{
						Min = column.Min, Max = column.Max, Width = column.Width, Hidden = column.Hidden,
						Style = column.Style >= 0 ? workbook.Styles.Import(template.Styles, column.Style) : -1,
					});
				}
				int nLastColumn = -1;
				for (int i = 0; i < source.RowCount; i++)
				{
					XRow from = source.GetRow(i);
					if (from == null) continue;
					XRow to = sheet.GetOrAddRow(i);
					to.Height = from.Height;
					// Style numbers index the template's style table, so each one is imported into
					// the target's table; -1 means no style.
					to.Style = from.Style >= 0 ? workbook.Styles.Import(template.Styles, from.Style) : -1;
					for (int j = 0; j < from.Count; j++)
					{
						int nColumn = from.ColumnAt(j);
						if (from.StyleAt(j) >= 0) to.SetStyle(nColumn, workbook.Styles.Import(template.Styles, from.StyleAt(j)));
						to.SetValue(nColumn, from.ValueAt(j));
						nLastColumn = System.Math.Max(nLastColumn, nColumn);
					}
				}
				// The count includes null rows that were skipped, so blank template rows still
				// count toward the frozen header.
				result.HeaderRowCount = source.RowCount;
				// For example, if the rightmost cell is in column 4, this gives 5 columns; a
				// template without cells gives 0.
				result.HeaderColumnCount = nLastColumn + 1;
			}
			sheet.FreezeRows = result.HeaderRowCount;
			sheet.FreezeColumns = nFreezeColumns;
			return result;
		}
	}
}
