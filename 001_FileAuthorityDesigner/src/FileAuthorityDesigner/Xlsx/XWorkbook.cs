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
				// The comparison is ordinal and ignores case. The first match wins, and null is
				// returned when no sheet matches.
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
			// Only one leading "=" is removed, so "==1" stores "=1". A null text stays null.
			Text = strText != null && strText.StartsWith("=") ? strText.Substring(1) : strText;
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
