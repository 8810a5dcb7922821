/*
 * Writes an XWorkbook as an xlsx zip package: first the sheet parts, then shared strings, styles,
 * the optional theme, the workbook, its relationships, the content types and the root
 * relationships. Writing the sheets fills a shared-string table and a date-style map that are
 * shared across all sheets. For that reason sharedStrings.xml comes after every sheet, and
 * styles.xml comes after the cells that may call Styles.Derive. Part names sheetN.xml, the rIdN
 * ids in workbook.xml and its rels, and the content-type overrides are all derived from sheet list
 * order and must stay in step. The path overload writes to a temporary file first and then moves
 * it over the target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XlsxWriter は、SpreadsheetGear を使わずに XLSX ファイルを出力します。
	/// </summary>
	public static class XlsxWriter
	{
		/// <summary>Xml の主名前空間です。</summary>
		private const string NS_MAIN = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

		/// <summary>Xml の r 名前空間です。</summary>
		private const string NS_REL = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

		/// <summary>Xml の package relationship 名前空間です。</summary>
		private const string NS_PKG_REL = "http://schemas.openxmlformats.org/package/2006/relationships";

		/// <summary>新規の日付 Style に追加する NumberFormat コード。</summary>
		internal const string DATE_FORMAT = "yyyy/mm/dd h:mm";

		/// <summary>ワークブックを指定されたパスのファイルに保存します</summary>
		/// <param name="workbook">ワークブック</param>
		/// <param name="strPath">パス</param>
		public static void Write(XWorkbook workbook, string strPath)
		{
			// The target file is replaced only after the whole package has been written and the
			// stream closed; if writing throws, the existing file at strPath is left as it was.
			var strTempPath = strPath + ".tmp";
			using (var stream = new FileStream(strTempPath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				Write(workbook, stream);
			}

			// File.Move throws when the destination exists, so the old file is deleted first.
			if (File.Exists(strPath))
				File.Delete(strPath);
			File.Move(strTempPath, strPath);
		}

		/// <summary>ワークブックを指定されたストリームに保存します</summary>
		/// <param name="workbook">ワークブック</param>
		/// <param name="stream">ストリーム</param>
		public static void Write(XWorkbook workbook, Stream stream)
		{
			// シートがなければ作成
			if (workbook.Sheets.Count == 0)
				workbook.AddSheet("Sheet1");

			// sharedIndex maps each text to its position in sharedStrings; the ordinal comparer
			// keeps texts that differ only in case as separate entries.
			var sharedIndex = new Dictionary<string, int>(StringComparer.Ordinal);
			var sharedStrings = new List<string> { };
			// Maps a base style number to its derived date style, reused across all sheets of one
			// save.
			var dateStyles = new Dictionary<int, int> { };
			// leaveOpen keeps the caller's stream open after the archive is finished; the path
			// overload closes it with its own using block.
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true))
			{
				// Sheet i is written as sheetN.xml with N = i + 1, and is marked tabSelected when
				// it is the active sheet.
				for (int i = 0; i < workbook.Sheets.Count; i++)
					WriteSheet(zip, "xl/worksheets/sheet" + (i + 1) + ".xml", workbook.Sheets[i], i == ActiveIndex(workbook), sharedIndex, sharedStrings, dateStyles);
				WriteSharedStrings(zip, sharedStrings);
				WriteBytes(zip, "xl/styles.xml", workbook.Styles.ToBytes());
				if (workbook.ThemeXml != null)
					WriteBytes(zip, "xl/theme/theme1.xml", workbook.ThemeXml);
				WriteWorkbook(zip, workbook);
				WriteWorkbookRels(zip, workbook);
				WriteContentTypes(zip, workbook);
				WriteRootRels(zip);
			}
		}

		/// <summary>指定された名前の ZIP エントリーを作成して XmlWriter を取得します</summary>
		/// <param name="zip">ZIP アーカイブ</param>
		/// <param name="strName">ZIP エントリーの名前</param>
		/// <returns>XmlWriter</returns>
		private static XmlWriter CreateXml(ZipArchive zip, string strName)
		{
			// In create mode a ZipArchive allows only one open entry at a time. CloseOutput makes
			// disposing the XmlWriter close the entry stream, so each caller's using block must
			// end before the next entry is created.
			var entry = zip.CreateEntry(strName, CompressionLevel.Fastest);
			var settings = new XmlWriterSettings
			{
				Encoding = new UTF8Encoding(false),
				CloseOutput = true
			};
			return XmlWriter.Create(entry.Open(), settings);
		}

		/// <summary>指定されたバイト列を ZIP に出力します</summary>
		/// <param name="strName">エントリーの名前</param>
		/// <param name="bytes">バイト列</param>
		private static void WriteBytes(ZipArchive zip, string strName, byte[] bytes)
		{
			using (var stream = zip.CreateEntry(strName, CompressionLevel.Fastest).Open())
				stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>ワークシートを出力します</summary>
		/// <param name="strName">ワークシートの名前</param>
		/// <param name="sheet">ワークシート</param>
		/// <param name="IsActive">このワークシートがアクティブであれば真</param>
		/// <param name="sharedStrings">共有文字列</param>
		private static void WriteSheet(ZipArchive zip, string strName, XSheet sheet, bool IsActive, Dictionary<string, int> sharedIndex, List<string> sharedStrings, Dictionary<int, int> dateStyles)
		{
			var styles = sheet.Workbook.Styles;
			using (var xml = CreateXml(zip, strName))
			{
				// Passing true writes standalone="yes" in the XML declaration.
				xml.WriteStartDocument(true);
				xml.WriteStartElement("worksheet", NS_MAIN);
				// Declares the r prefix on the root element, even though the sheet body written
				// here does not use it.
				xml.WriteAttributeString("xmlns", "r", null, NS_REL);
				xml.WriteStartElement("sheetViews", NS_MAIN);
				xml.WriteStartElement("sheetView", NS_MAIN);
				if (IsActive)
					xml.WriteAttributeString("tabSelected", "1");
				xml.WriteAttributeString("workbookViewId", "0");
				// With FreezeRows 1 and FreezeColumns 0, this writes ySplit 1, topLeftCell A2 and
				// activePane bottomLeft.
				if (sheet.FreezeRows > 0 || sheet.FreezeColumns > 0)
				{
					xml.WriteStartElement("pane", NS_MAIN);
					if (sheet.FreezeColumns > 0)
						xml.WriteAttributeString("xSplit", sheet.FreezeColumns.ToString(CultureInfo.InvariantCulture));
					if (sheet.FreezeRows > 0)
						xml.WriteAttributeString("ySplit", sheet.FreezeRows.ToString(CultureInfo.InvariantCulture));
					xml.WriteAttributeString("topLeftCell", XlsxRef.Cell(sheet.FreezeRows, sheet.FreezeColumns));
					// Both counts set gives bottomRight; only rows gives bottomLeft; only columns
					// gives topRight.
					string strActivePane = sheet.FreezeRows > 0 && sheet.FreezeColumns > 0 ? "bottomRight" : sheet.FreezeRows > 0 ? "bottomLeft" : "topRight";
					xml.WriteAttributeString("activePane", strActivePane);
					xml.WriteAttributeString("state", "frozen");
					xml.WriteEndElement();
					xml.WriteStartElement("selection", NS_MAIN);
					xml.WriteAttributeString("pane", strActivePane);
					xml.WriteEndElement();
				}
				xml.WriteEndElement();
				xml.WriteEndElement();

				xml.WriteStartElement("sheetFormatPr", NS_MAIN);
				xml.WriteAttributeString("defaultRowHeight", sheet.DefaultRowHeight.ToString(CultureInfo.InvariantCulture));
				xml.WriteEndElement();

				if (sheet.Columns.Count > 0)
				{
					// The sort works on a copy, so the sheet's own list order is untouched; col
					// elements are written in ascending Min order.
					var columns = new List<XColumn>(sheet.Columns);
					columns.Sort((a, b) => a.Min.CompareTo(b.Min));

					xml.WriteStartElement("cols", NS_MAIN);
					foreach (XColumn column in columns)
					{
						xml.WriteStartElement("col", NS_MAIN);
						// Stored columns are zero-based and the file is one-based, so Min 0 is
						// written as 1.
						xml.WriteAttributeString("min", (column.Min + 1).ToString(CultureInfo.InvariantCulture));
						xml.WriteAttributeString("max", (column.Max + 1).ToString(CultureInfo.InvariantCulture));
						xml.WriteAttributeString("width", column.Width.ToString(CultureInfo.InvariantCulture));
						if (column.Style >= 0)
							xml.WriteAttributeString("style", column.Style.ToString(CultureInfo.InvariantCulture));
						if (column.Hidden)
							xml.WriteAttributeString("hidden", "1");
						xml.WriteAttributeString("customWidth", "1");
						xml.WriteEndElement();
					}
					xml.WriteEndElement();
				}

				// Per-column fallback style for cells without their own style. A column Style of
				// -1 becomes 0, and a later overlapping XColumn overwrites an earlier one.
				int[] rgnColumnStyle = new int[XSheet.MAX_COLUMNS];
				for (int i = 0; i < rgnColumnStyle.Length; i++)
					rgnColumnStyle[i] = 0;
				foreach (XColumn c in sheet.Columns)
				{
					for (int nColumn = c.Min; nColumn <= c.Max && nColumn < rgnColumnStyle.Length; nColumn++)
						rgnColumnStyle[nColumn] = Math.Max(c.Style, 0);
				}

				xml.WriteStartElement("sheetData", NS_MAIN);
				for (int i = 0; i < sheet.RowCount; i++)
				{
					var row = sheet.GetRow(i);
					// Null placeholders and rows with no cells, no height and no style are
					// skipped; a row with only a height or a style is written without cells.
					if (row == null || (row.Count == 0 && row.Height < 0 && row.Style < 0))
						continue;

					// The one-based row number string is built once and reused in every cell
					// reference of the row.
					string strRow = (i + 1).ToString(CultureInfo.InvariantCulture);
					xml.WriteStartElement("row", NS_MAIN);
					xml.WriteAttributeString("r", strRow);
					if (row.Style >= 0)
					{
						xml.WriteAttributeString("s", row.Style.ToString(CultureInfo.InvariantCulture));
						xml.WriteAttributeString("customFormat", "1");
					}
					if (row.Height >= 0)
					{
						xml.WriteAttributeString("ht", row.Height.ToString(CultureInfo.InvariantCulture));
						xml.WriteAttributeString("customHeight", "1");
					}

					for (int j = 0; j < row.Count; j++)
					{
						int nColumn = row.ColumnAt(j);
						int nStyle = row.StyleAt(j);
						// Same fallback as XSheet.GetStyle: the row style, then the column style.
						// A style-only entry with a null value is written as an empty c element
						// with an s attribute.
						if (nStyle < 0)
							nStyle = row.Style >= 0 ? row.Style : rgnColumnStyle[nColumn];
						WriteCell(xml, strRow, nColumn, row.ValueAt(j), nStyle, styles, sharedIndex, sharedStrings, dateStyles);
					}

					xml.WriteEndElement();
				}
				xml.WriteEndElement();

				if (sheet.AutoFilter != null)
				{
					xml.WriteStartElement("autoFilter", NS_MAIN);
					// Written as an A1 range such as "A1:C10".
					xml.WriteAttributeString("ref", sheet.AutoFilter.Address);
					xml.WriteEndElement();
				}

				// Links inside the workbook ("#'Sheet'!A1") follow autoFilter; links to other
				// places would need relationships and are not written.
				bool HasLinks = false;
				foreach (XHyperlink link in sheet.Hyperlinks)
				{
					if (link.Location == null || !link.Location.StartsWith("#", StringComparison.Ordinal))
						continue;
					if (!HasLinks)
					{
						xml.WriteStartElement("hyperlinks", NS_MAIN);
						HasLinks = true;
					}
					xml.WriteStartElement("hyperlink", NS_MAIN);
					xml.WriteAttributeString("ref", XlsxRef.Cell(link.Row, link.Column));
					// The "#" is removed, so "#'Sheet'!A1" is written as location 'Sheet'!A1.
					xml.WriteAttributeString("location", link.Location.Substring(1));
					xml.WriteEndElement();
				}
				// The hyperlinks element was opened only if some link qualified, so it is closed
				// under the same condition.
				if (HasLinks)
					xml.WriteEndElement();

				xml.WriteEndElement();
				xml.WriteEndDocument();
			}
		}

		/// <summary>列の名前を取得します</summary>
		/// <param name="nColumn">0 から始まる列番号</param>
		/// <returns>エクセル式の列名</returns>
		private static string ColumnName(int nColumn)
		{
			// All 16384 names are built on the first call and then looked up by index; nColumn
			// must lie between 0 and 16383.
			var names = s_columnNames;
			if (names == null)
			{
				names = new string[XSheet.MAX_COLUMNS];
				for (int i = 0; i < names.Length; i++)
					names[i] = XlsxRef.Column(i);
				s_columnNames = names;
			}
			return names[nColumn];
		}

		/// <summary>数値を 0 から始まる10進整数文字列に変換します</summary>
		/// <param name="n">数値</param>
		/// <returns>整数文字列</returns>
		private static string NumberText(int n)
		{
			// Formatted text is cached under a lock; after 100000 entries no more are added, but
			// the text is still returned.
			lock (s_numbers)
			{
				string str;
				if (!s_numbers.TryGetValue(n, out str))
				{
					str = n.ToString(CultureInfo.InvariantCulture);
					if (s_numbers.Count < 100000)
						s_numbers.Add(n, str);
				}
				return str;
			}
		}

		/// <summary>実数を Xml 用の短い文字列に変換します</summary>
		/// <param name="value">実数</param>
		/// <returns>実数文字列</returns>
		private static string DoubleText(double value)
		{
			// Whole numbers below 1e15 in magnitude are written as integers, so 42.0 becomes "42".
			// Other values use the round-trip "R" format, so 0.1 becomes "0.1" and 1e20 becomes
			// "1E+20".
			if (value == Math.Floor(value) && Math.Abs(value) < 1e15)
				return ((long)value).ToString(CultureInfo.InvariantCulture);
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		/// <summary>セルを出力します</summary>
		/// <param name="xml">XmlWriter</param>
		/// <param name="strRow">セルの行</param>
		/// <param name="nColumn">セルの列</param>
		/// <param name="value">値</param>
		/// <param name="nStyle">Style</param>
		/// <param name="sharedStrings">共有文字列</param>
		private static void WriteCell(XmlWriter xml, string strRow, int nColumn, object value, int nStyle, XStyles styles, Dictionary<string, int> sharedIndex, List<string> sharedStrings, Dictionary<int, int> dateStyles)
		{
			if (value is DateTime)
			{
				// A DateTime needs a date number format. When the effective style has none, a
				// style with DATE_FORMAT is derived from it once per save and cached; a negative
				// style uses 0 as its base.
				if (nStyle < 0 || !styles.IsDateFormat(nStyle))
				{
					int nBaseStyle = Math.Max(nStyle, 0);
					int nNewStyle;
					if (!dateStyles.TryGetValue(nBaseStyle, out nNewStyle))
					{
						nNewStyle = styles.Derive(nBaseStyle, new XStyleChange { NumberFormat = DATE_FORMAT });
						dateStyles.Add(nBaseStyle, nNewStyle);
					}
					nStyle = nNewStyle;
				}
			}

			xml.WriteStartElement("c", NS_MAIN);
			xml.WriteStartAttribute("r");
			// The reference is written in two pieces, the cached column name and the row string,
			// such as "C" then "12" for C12.
			xml.WriteString(ColumnName(nColumn));
			xml.WriteString(strRow);
			xml.WriteEndAttribute();
			// Style 0 is the default, so no s attribute is written for it.
			if (nStyle > 0)
				xml.WriteAttributeString("s", NumberText(nStyle));

			if (value != null)
			{
				if (value is string)
				{
					string str = (string)value;
					int nSharedIndex;
					// The first time a text appears it gets the next index; the values "a", "b",
					// "a" are written as 0, 1, 0.
					if (!sharedIndex.TryGetValue(str, out nSharedIndex))
					{
						nSharedIndex = sharedStrings.Count;
						sharedStrings.Add(str);
						sharedIndex.Add(str, nSharedIndex);
					}
					xml.WriteAttributeString("t", "s");
					xml.WriteElementString("v", NS_MAIN, nSharedIndex.ToString(CultureInfo.InvariantCulture));
				}
				else if (value is double)
				{
					xml.WriteElementString("v", NS_MAIN, DoubleText((double)value));
				}
				else if (value is bool)
				{
					xml.WriteAttributeString("t", "b");
					xml.WriteElementString("v", NS_MAIN, ((bool)value) ? "1" : "0");
				}
				else if (value is DateTime)
				{
					// The value is stored as a serial number from ToOADate, and the date style
					// chosen above makes it display as a date.
					xml.WriteElementString("v", NS_MAIN, DoubleText(((DateTime)value).ToOADate()));
				}
				else if (value is XFormula)
				{
					// A formula cell is written with t="str" and only its f element, without a
					// cached v value.
					xml.WriteAttributeString("t", "str");
					xml.WriteElementString("f", NS_MAIN, ((XFormula)value).Text);
				}
			}
			xml.WriteEndElement();
		}

		/// <summary>共有文字列一覧ファイルを出力します</summary>
		/// <param name="sharedStrings">共有文字列</param>
		private static void WriteSharedStrings(ZipArchive zip, List<string> sharedStrings)
		{
			using (var xml = CreateXml(zip, "xl/sharedStrings.xml"))
			{
				xml.WriteStartDocument(true);

				xml.WriteStartElement("sst", NS_MAIN);
				// count and uniqueCount are both the number of distinct texts, because each text
				// appears in the list once.
				xml.WriteAttributeString("count", sharedStrings.Count.ToString(CultureInfo.InvariantCulture));
				xml.WriteAttributeString("uniqueCount", sharedStrings.Count.ToString(CultureInfo.InvariantCulture));
				foreach (string strValue in sharedStrings)
				{
					xml.WriteStartElement("si", NS_MAIN);
					xml.WriteStartElement("t", NS_MAIN);

					// xml:space="preserve" is set when the text starts or ends with whitespace, so
					// that the leading or trailing whitespace is kept.
					if (strValue.Length > 0 && (char.IsWhiteSpace(strValue[0]) || char.IsWhiteSpace(strValue[strValue.Length - 1])))
						xml.WriteAttributeString("xml", "space", null, "preserve");
					xml.WriteString(RemoveInvalidXmlChars(strValue));

					xml.WriteEndElement();
					xml.WriteEndElement();
				}
				xml.WriteEndElement();

				xml.WriteEndDocument();
			}
		}

		/// <summary>XMLで利用可能な文字以外を除去した文字列を取得します。</summary>
		/// <param name="str">対象文字列</param>
		/// <returns>XMLで利用可能な文字以外を除去した文字列</returns>
		private static string RemoveInvalidXmlChars(string str)
		{
			// XML 1.0 で利用可能な文字以外は削除する
			StringBuilder builder = null;
			for (int i = 0; i < str.Length; i++)
			{
				char ch = str[i];
				if (!(ch == 0x9 || ch == 0xA || ch == 0xD
					|| (ch >= 0x20 && ch <= 0xD7FF) || (ch >= 0xE000 && ch <= 0xFFFD) || char.IsSurrogate(ch)))
				{
					// The builder starts at the first rejected character, seeded with the i
					// characters before it; when nothing is rejected, the original string is
					// returned without copying.
					if (builder == null) { builder = new StringBuilder(str, 0, i, str.Length); }
					continue;
				}
				else if (builder != null)
				{
					builder.Append(ch);
				}
			}

			if (builder == null)
				return str;

			return builder.ToString();
		}

		/// <summary>ワークブックを出力します</summary>
		/// <param name="zip">ZIP アーカイブ</param>
		/// <param name="workbook">ワークブック</param>
		private static void WriteWorkbook(ZipArchive zip, XWorkbook workbook)
		{
			using (var xml = CreateXml(zip, "xl/workbook.xml"))
			{
				xml.WriteStartDocument(true);

				xml.WriteStartElement("workbook", NS_MAIN);
				xml.WriteAttributeString("xmlns", "r", null, NS_REL);

				xml.WriteStartElement("bookViews", NS_MAIN);
				xml.WriteStartElement("workbookView", NS_MAIN);
				// activeTab is written only when the active sheet is not the first one.
				if (ActiveIndex(workbook) > 0)
					xml.WriteAttributeString("activeTab", ActiveIndex(workbook).ToString(CultureInfo.InvariantCulture));
				xml.WriteEndElement();
				xml.WriteEndElement();

				xml.WriteStartElement("sheets", NS_MAIN);
				for (int i = 0; i < workbook.Sheets.Count; i++)
				{
					xml.WriteStartElement("sheet", NS_MAIN);
					xml.WriteAttributeString("name", workbook.Sheets[i].Name);
					xml.WriteAttributeString("sheetId", (i + 1).ToString(CultureInfo.InvariantCulture));
					// The r:id rIdN must match the id given to sheetN.xml in WriteWorkbookRels.
					xml.WriteAttributeString("id", NS_REL, "rId" + (i + 1));
					xml.WriteEndElement();
				}
				xml.WriteEndElement();

				// HasNames stays true until the definedNames element is opened at the first sheet
				// with an AutoFilter; it is closed after the loop only if it was opened.
				bool HasNames = true;
				for (int nSheet = 0; nSheet < workbook.Sheets.Count; nSheet++)
				{
					var sheet = workbook.Sheets[nSheet];
					if (sheet.AutoFilter != null)
					{
						if (HasNames)
						{
							xml.WriteStartElement("definedNames", NS_MAIN);
							HasNames = false;
						}
						var range = sheet.AutoFilter;
						xml.WriteStartElement("definedName", NS_MAIN);
						xml.WriteAttributeString("name", "_xlnm._FilterDatabase");
						// localSheetId is the zero-based position of the sheet in the list.
						xml.WriteAttributeString("localSheetId", nSheet.ToString(CultureInfo.InvariantCulture));
						xml.WriteAttributeString("hidden", "1");
						// The sheet name is quoted with its apostrophes doubled, so a sheet named
						// It's gives 'It''s'!$A$1:$C$10.
						xml.WriteString("'" + sheet.Name.Replace("'", "''") + "'!" + AbsoluteRef(range));
						xml.WriteEndElement();
					}
				}
				if (!HasNames)
					xml.WriteEndElement();

				xml.WriteEndElement();

				xml.WriteEndDocument();
			}
		}

		/// <summary>アクティブなシートの位置（指定がなければ 0）</summary>
		private static int ActiveIndex(XWorkbook workbook)
		{
			// IndexOf gives -1 for a null active sheet or one not in the list, and that is clamped
			// to the first sheet.
			return Math.Max(0, workbook.Sheets.IndexOf(workbook.ActiveSheet));
		}

		/// <summary>セル参照または範囲を表す絶対参照文字列を取得します</summary>
		private static string AbsoluteRef(XRange range)
		{
			// Produces an absolute range such as $A$1:$C$10, always in two-corner form, even for
			// one cell.
			return "$" + XlsxRef.Column(range.Column1) + "$" + (range.Row1 + 1) + ":$" + XlsxRef.Column(range.Column2) + "$" + (range.Row2 + 1);
		}

		/// <summary>ワークブックのリレーションを出力します</summary>
		/// <param name="workbook">ワークブック</param>
		private static void WriteWorkbookRels(ZipArchive zip, XWorkbook workbook)
		{
			using (var xml = CreateXml(zip, "xl/_rels/workbook.xml.rels"))
			{
				xml.WriteStartDocument(true);

				xml.WriteStartElement("Relationships", NS_PKG_REL);
				// Sheets take rId1 to rIdN; styles gets N+1, shared strings N+2 and the theme,
				// when present, N+3.
				int i = 1;
				for (; i <= workbook.Sheets.Count; i++)
					WriteRelationship(xml, "rId" + i, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet", "worksheets/sheet" + i + ".xml");
				WriteRelationship(xml, "rId" + i++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles", "styles.xml");
				WriteRelationship(xml, "rId" + i++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings", "sharedStrings.xml");
				if (workbook.ThemeXml != null)
					WriteRelationship(xml, "rId" + i++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme", "theme/theme1.xml");
				xml.WriteEndElement();

				xml.WriteEndDocument();
			}
		}

		/// <summary>ルートファイルを出力します</summary>
		/// <param name="zip"></param>
		private static void WriteRootRels(ZipArchive zip)
		{
			using (var xml = CreateXml(zip, "_rels/.rels"))
			{
				xml.WriteStartDocument(true);
				xml.WriteStartElement("Relationships", NS_PKG_REL);
				// The package root points only at xl/workbook.xml.
				WriteRelationship(xml, "rId1", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument", "xl/workbook.xml");
				xml.WriteEndElement();
				xml.WriteEndDocument();
			}
		}

		/// <summary>リレーションシップを出力します</summary>
		/// <param name="xml">XmlWriter</param>
		/// <param name="strId">リレーションシップの id</param>
		/// <param name="strType">リレーションシップの type</param>
		/// <param name="strTarget">リレーションシップの Target</param>
		private static void WriteRelationship(XmlWriter xml, string strId, string strType, string strTarget)
		{
			xml.WriteStartElement("Relationship", NS_PKG_REL);
			xml.WriteAttributeString("Id", strId);
			xml.WriteAttributeString("Type", strType);
			xml.WriteAttributeString("Target", strTarget);
			xml.WriteEndElement();
		}

		/// <summary>コンテンツ タイプ一覧ファイルを出力します</summary>
		/// <param name="workbook">ワークブック</param>
		private static void WriteContentTypes(ZipArchive zip, XWorkbook workbook)
		{
			using (var xml = CreateXml(zip, "[Content_Types].xml"))
			{
				const string NS_CONTENT_TYPES = "http://schemas.openxmlformats.org/package/2006/content-types";

				xml.WriteStartDocument(true);

				xml.WriteStartElement("Types", NS_CONTENT_TYPES);
				// Defaults cover every .rels and .xml part; the overrides below give the workbook,
				// each sheet, styles, shared strings and the optional theme their specific types.
				WriteDefault(xml, NS_CONTENT_TYPES, "rels", "application/vnd.openxmlformats-package.relationships+xml");
				WriteDefault(xml, NS_CONTENT_TYPES, "xml", "application/xml");
				WriteOverride(xml, NS_CONTENT_TYPES, "/xl/workbook.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
				// One override per sheet, using the same one-based numbering as the sheet parts.
				for (int i = 1; i <= workbook.Sheets.Count; i++)
					WriteOverride(xml, NS_CONTENT_TYPES, "/xl/worksheets/sheet" + i + ".xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
				WriteOverride(xml, NS_CONTENT_TYPES, "/xl/styles.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml");
				WriteOverride(xml, NS_CONTENT_TYPES, "/xl/sharedStrings.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml");
				// The theme override is written only when ThemeXml is set, matching the theme
				// entry and its relationship.
				if (workbook.ThemeXml != null)
					WriteOverride(xml, NS_CONTENT_TYPES, "/xl/theme/theme1.xml", "application/vnd.openxmlformats-officedocument.theme+xml");
				xml.WriteEndElement();

				xml.WriteEndDocument();
			}
		}

		/// <summary>コンテンツ タイプの既定値を出力します</summary>
		/// <param name="xml">XmlWriter</param>
		/// <param name="ns">名前空間</param>
		/// <param name="strExtension">ファイルの拡張子</param>
		/// <param name="strType">コンテンツ タイプ</param>
		private static void WriteDefault(XmlWriter xml, string ns, string strExtension, string strType)
		{
			xml.WriteStartElement("Default", ns);
			xml.WriteAttributeString("Extension", strExtension);
			xml.WriteAttributeString("ContentType", strType);
			xml.WriteEndElement();
		}

		/// <summary>明示的なコンテンツ タイプを出力します</summary>
		/// <param name="xml">XmlWriter</param>
		/// <param name="ns">名前空間</param>
		/// <param name="strPart">パート</param>
		/// <param name="strType">コンテンツ タイプ</param>
		private static void WriteOverride(XmlWriter xml, string ns, string strPart, string strType)
		{
			xml.WriteStartElement("Override", ns);
			xml.WriteAttributeString("PartName", strPart);
			xml.WriteAttributeString("ContentType", strType);
			xml.WriteEndElement();
		}

		/// <summary>0 から始まる列位置の名前一覧</summary>
		private static string[] s_columnNames = null;

		/// <summary>0から始まる10進整数文字列</summary>
		private static readonly Dictionary<int, string> s_numbers = new Dictionary<int, string> { };
	}
}
