using System;

namespace FileAuthorityDesigner.Xlsx
{
    /// <summary>
    /// XlsxRef クラスは、エクセルの参照表現を扱うクラスです。
    /// </summary>
    public static class XlsxRef
    {
		/// <summary>0..16383 の列を A..XFD に変換します</summary>
		/// <param name="nColumn">列の 0 から始まる索引</param>
		/// <returns>エクセル式列名</returns>
		public static string Column(int nColumn)
		{
			string str = "";
			// This is bijective base 26: 0 gives A, 25 gives Z, 26 gives AA, and 16383 gives XFD.
			for (int i = nColumn + 1; i > 0; i = (i - 1) / 26)
			{
				int r = ((i - 1) % 26);
				str = ((char)(0x41 + r)) + str;
			}
			return str;
		}

		/// <summary>セルをエクセル式のアドレスに変換します</summary>
		/// <param name="nRow">0..1048575 の行</param>
		/// <param name="nColumn">0..16383 の列</param>
		/// <returns>A1 表現</returns>
		public static string Cell(int nRow, int nColumn)
		{
			return Column(nColumn) + (nRow + 1);
		}

		/// <summary>エクセル式の行列を分解して取得します</summary>
		/// <param name="strRef">行と列から構成される文字列</param>
		/// <param name="nRow">行位置</param>
		/// <param name="nColumn">列位置</param>
		public static void Parse(string strRef, out int nRow, out int nColumn)
		{
			int i = 0;
			nColumn = 0;
			// Leading letters give the column regardless of case, so "c5" gives column 2, row 4.
			// With no digits, nRow is -1.
			for (; i < strRef.Length && char.IsLetter(strRef[i]); i++)
				nColumn = nColumn * 26 + (char.ToUpperInvariant(strRef[i]) - 0x41 + 1);
			nColumn--;

			nRow = i < strRef.Length ? int.Parse(strRef.Substring(i)) - 1 : -1;
		}
    }
}
