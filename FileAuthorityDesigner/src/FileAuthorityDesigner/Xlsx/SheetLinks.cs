/*
 * Links two cells in both directions: each cell gets a hyperlink whose location points at the
 * other cell, so a reader can jump between them either way. Both sheets gain an entry, even when
 * they are the same sheet.
 */
namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// SheetLinks は、二つのセルを互いへのハイパーリンクで結びます。
	/// </summary>
	public static class SheetLinks
	{
		/// <summary>From のセルから To のセルへ、To のセルから From のセルへのリンクを追加します</summary>
		public static void LinkBoth(XSheet fromSheet, int nFromRow, int nFromColumn, XSheet toSheet, int nToRow, int nToColumn)
		{
			fromSheet.Hyperlinks.Add(new XHyperlink { Row = nFromRow, Column = nFromColumn, Location = Location(toSheet, nToRow, nToColumn) });
			toSheet.Hyperlinks.Add(new XHyperlink { Row = nToRow, Column = nToColumn, Location = Location(fromSheet, nFromRow, nFromColumn) });
		}

		/// <summary>"#'シート名'!A1" の形のリンク先（シート名の ' は二重にします）</summary>
		private static string Location(XSheet sheet, int nRow, int nColumn)
		{
			// For a sheet named A'B the location starts #'A''B'! and ends with the reference that
			// XlsxRef.Cell builds from the row and column.
			return "#'" + sheet.Name.Replace("'", "''") + "'!" + XlsxRef.Cell(nRow, nColumn);
		}
	}
}
