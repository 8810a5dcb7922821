/*
 * Small types of the sheet layer: the cell that a view asks to edit, the holder of a report sheet
 * and its header extent, the sort orientation, and the file formats a workbook is saved in.
 */
using System;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>ビューで編集を求められたセル</summary>
	public sealed class XCellEventArgs : EventArgs
	{
		public readonly XSheet Sheet;
		public readonly int Row;
		public readonly int Column;

		public XCellEventArgs(XSheet sheet, int nRow, int nColumn)
		{
			Sheet = sheet;
			Row = nRow;
			Column = nColumn;
		}
	}

	/// <summary>出力先のシートと、テンプレートから写した見出しの大きさ、書き込んだ行数</summary>
	public class XSheetInfo
	{
		public XSheet listWorkSheet;
		/// <summary>見出しの下に書き込んだデータの行数</summary>
		public int IDX_RowCount;
		public int ntemplateHeaderRangeRowCount;
		public int ntemplateHeaderRangeColCount;
	}

	/// <summary>並べ替えの向き</summary>
	public enum XSortOrientation
	{
		/// <summary>行を並べ替えます（列の値がキー）</summary>
		Rows,
		/// <summary>列を並べ替えます（行の値がキー）</summary>
		Columns,
	}

	/// <summary>ワークブックを保存するファイルの形式</summary>
	public enum FileFormat
	{
		OpenXMLWorkbook,
		/// <summary>タブ区切りの UTF-16 テキスト</summary>
		UnicodeText,
		/// <summary>タブ区切りのテキスト</summary>
		TabSeparated,
	}

	public static class FileFormatExtension
	{
		/// <summary>ファイルの形式の拡張子</summary>
		public static string Of(FileFormat format)
		{
			switch (format)
			{
				case FileFormat.UnicodeText: return ".txt";
				case FileFormat.TabSeparated: return ".tsv";
				default: return ".xlsx";
			}
		}
	}
}
