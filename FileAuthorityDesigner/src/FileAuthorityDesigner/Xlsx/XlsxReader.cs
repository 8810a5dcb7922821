/*
 * Loads an XLSX package into an XWorkbook. Read finds the workbook part from the package
 * relationships, falling back to xl/workbook.xml, and loads the theme, styles and shared strings
 * from the workbook's relationships. It then adds one XSheet per sheet element, in workbook order,
 * and fills each with ReadSheet. Styles and shared strings must be loaded before any sheet,
 * because ReadSheet and ReadCell use them for cell styles, date detection and string cells.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XlsxReader は、XLSX ファイルを XWorkbook に読み込みます（値、Style、列、ウィンドウ枠の固定、
	/// オートフィルター、シート内リンク）。XlsxWriter が書いたファイルも、エクセルで編集したファイルも読めます。
	/// </summary>
	public static class XlsxReader
	{
		private const string NS_MAIN = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
		private const string NS_REL = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		private const string NS_PKG_REL = "http://schemas.openxmlformats.org/package/2006/relationships";

		/// <summary>指定されたパスのファイルを読み込みます（エクセルで開いていても読めます）</summary>
		public static XWorkbook Read(string strPath)
		{
			// FileShare.ReadWrite | Delete lets the file open while another process still holds it
			// for writing.
			using (var stream = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
				return Read(stream);
		}

		/// <summary>ストリームからワークブックを読み込みます</summary>
		public static XWorkbook Read(Stream stream)
		{
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true))
			{
				string strWorkbookPart = null;
				// An empty part name makes Relationships read the package-level _rels/.rels; if
				// several officeDocument entries exist, the last one wins.
				foreach (var rel in Relationships(zip, ""))
					if (rel.Value.Type.EndsWith("/officeDocument", StringComparison.Ordinal))
						strWorkbookPart = rel.Value.Target;
				strWorkbookPart = strWorkbookPart ?? "xl/workbook.xml";
				var rels = Relationships(zip, strWorkbookPart);

				var workbook = new XWorkbook();
				var sharedStrings = new List<string>();
				foreach (var rel in rels.Values)
				{
					if (rel.Type.EndsWith("/theme", StringComparison.Ordinal))
						workbook.ThemeXml = Bytes(zip, rel.Target);
					else if (rel.Type.EndsWith("/styles", StringComparison.Ordinal) && zip.GetEntry(rel.Target) != null)
						using (var s = zip.GetEntry(rel.Target).Open())
							workbook.Styles = XStyles.Parse(s);
					else if (rel.Type.EndsWith("/sharedStrings", StringComparison.Ordinal) && zip.GetEntry(rel.Target) != null)
						sharedStrings = ReadSharedStrings(zip.GetEntry(rel.Target));
				}

				XNamespace ns = NS_MAIN;
				XElement root = Document(zip, strWorkbookPart).Root;
				int nActiveTab = 0;
				XElement view = root.Element(ns + "bookViews")?.Element(ns + "workbookView");
				// A missing or unparsable activeTab leaves nActiveTab at 0.
				if (view != null) int.TryParse((string)view.Attribute("activeTab"), out nActiveTab);
				foreach (XElement e in root.Element(ns + "sheets")?.Elements(ns + "sheet") ?? new XElement[0])
				{
					Relationship rel;
					// A sheet whose id has no relationship, or whose part is missing from the zip,
					// is skipped and never added.
					if (!rels.TryGetValue((string)e.Attribute(XName.Get("id", NS_REL)) ?? "", out rel) || zip.GetEntry(rel.Target) == null)
						continue;
					XSheet sheet = workbook.AddSheet((string)e.Attribute("name"));
					ReadSheet(zip, rel.Target, sheet, sharedStrings);
				}
				// Tab 0 is not applied here, so ActiveSheet then stays as ReadSheet left it from
				// tabSelected; a nonzero activeTab overrides that.
				if (nActiveTab > 0 && nActiveTab < workbook.Sheets.Count)
					workbook.ActiveSheet = workbook.Sheets[nActiveTab];
				return workbook;
			}
		}

		/// <summary>
		/// Target is a zip entry path for internal relationships and the raw Target text for
		/// external ones, such as web links.
		/// </summary>
		private sealed class Relationship
		{
			public string Type;
			public string Target;
		}

		/// <summary>パートのリレーションシップ（Id → 種類と zip 内のパス）</summary>
		private static Dictionary<string, Relationship> Relationships(ZipArchive zip, string strPart)
		{
			var result = new Dictionary<string, Relationship>();
			// For xl/workbook.xml the folder is xl/ and the rels part is
			// xl/_rels/workbook.xml.rels; a part with no slash has folder "" and rels
			// _rels/<name>.rels.
			string strFolder = strPart.Contains("/") ? strPart.Substring(0, strPart.LastIndexOf('/') + 1) : "";
			string strRels = strFolder + "_rels/" + strPart.Substring(strFolder.Length) + ".rels";
			if (zip.GetEntry(strRels) == null)
				return result;
			foreach (XElement e in Document(zip, strRels).Root.Elements(XName.Get("Relationship", NS_PKG_REL)))
			{
				string strTarget = (string)e.Attribute("Target") ?? "";
				bool IsExternal = (string)e.Attribute("TargetMode") == "External";
				// A repeated Id overwrites the earlier entry; external targets are left unresolved
				// because they are not zip paths.
				result[(string)e.Attribute("Id") ?? ""] = new Relationship
				{
					Type = (string)e.Attribute("Type") ?? "",
					Target = IsExternal ? strTarget : ResolvePath(strFolder, strTarget),
				};
			}
			return result;
		}

		/// <summary>フォルダーからの相対パス（../ を含む）または "/" から始まる絶対パスを zip 内のパスにします</summary>
		private static string ResolvePath(string strFolder, string strTarget)
		{
			var parts = new List<string>();
			string strPath = strTarget.StartsWith("/", StringComparison.Ordinal) ? strTarget.Substring(1) : strFolder + strTarget;
			// From folder xl/worksheets/, ../media/a.png resolves to xl/media/a.png and
			// /xl/styles.xml becomes xl/styles.xml; a .. above the root is dropped, and empty or .
			// segments are ignored.
			foreach (string part in strPath.Split('/'))
			{
				if (part == "..") { if (parts.Count > 0) parts.RemoveAt(parts.Count - 1); }
				else if (part.Length > 0 && part != ".") parts.Add(part);
			}
			return string.Join("/", parts);
		}

		private static XDocument Document(ZipArchive zip, string strPart)
		{
			using (var stream = zip.GetEntry(strPart).Open())
				return XDocument.Load(stream);
		}

		private static byte[] Bytes(ZipArchive zip, string strPart)
		{
			var entry = zip.GetEntry(strPart);
			if (entry == null) return null;
			using (var stream = entry.Open())
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		/// <summary>共有文字列一覧。リッチテキストは文字をつなげ、ふりがな（rPh）は読みません。</summary>
		private static List<string> ReadSharedStrings(ZipArchiveEntry entry)
		{
			var list = new List<string>();
			using (var stream = entry.Open())
			using (var xml = XmlReader.Create(stream))
			{
				StringBuilder sb = null;
				xml.Read();
				while (!xml.EOF)
				{
					if (xml.NodeType == XmlNodeType.Element && xml.LocalName == "si")
					{
						// An empty <si/> has no end tag, so its entry is added here to keep list
						// indexes aligned with the indexes that s-type cells use.
						if (xml.IsEmptyElement) list.Add("");
						else sb = new StringBuilder();
					}
					else if (xml.NodeType == XmlNodeType.Element && xml.LocalName == "rPh")
					{
						// Skipping rPh keeps its reading text out of sb; Skip already moves past
						// the element.
						xml.Skip();
						continue;
					}
					else if (xml.NodeType == XmlNodeType.Element && xml.LocalName == "t" && sb != null)
					{
						// ReadElementContentAsString already moves to the next node.
						sb.Append(xml.ReadElementContentAsString());
						continue;
					}
					else if (xml.NodeType == XmlNodeType.EndElement && xml.LocalName == "si" && sb != null)
					{
						// The text of every run in the si is joined, so runs "ab" and "c" give
						// "abc".
						list.Add(sb.ToString());
						sb = null;
					}
					xml.Read();
				}
			}
			return list;
		}

		/// <summary>ワークシートを読み込みます</summary>
		private static void ReadSheet(ZipArchive zip, string strPart, XSheet sheet, List<string> sharedStrings)
		{
			var styles = sheet.Workbook.Styles;
			var linkRels = Relationships(zip, strPart);
			int[] columnStyles = null;
			XRow row = null;
			// Starting at -1 makes a first row or cell without an r attribute land at index 0
			// after the increment.
			int nRow = -1, nColumn = -1;
			using (var stream = zip.GetEntry(strPart).Open())
			using (var xml = XmlReader.Create(stream))
			{
				while (xml.Read())
				{
					if (xml.NodeType != XmlNodeType.Element)
						continue;
					switch (xml.LocalName)
					{
						case "sheetView":
							// While Count is 1 the first sheet is being read, so its tabSelected
							// is ignored; the first tabSelected sheet after it becomes active.
							if (Attribute(xml, "tabSelected") == "1" && sheet.Workbook.ActiveSheet == null && sheet.Workbook.Sheets.Count > 1)
								sheet.Workbook.ActiveSheet = sheet;
							break;
						case "pane":
							string strState = Attribute(xml, "state");
							if (strState == "frozen" || strState == "frozenSplit")
							{
								// xSplit and ySplit give the frozen column and row counts; a
								// missing one gives 0.
								sheet.FreezeColumns = (int)Number(Attribute(xml, "xSplit"));
								sheet.FreezeRows = (int)Number(Attribute(xml, "ySplit"));
							}
							break;
						case "sheetFormatPr":
							if (Attribute(xml, "defaultRowHeight") != null)
								sheet.DefaultRowHeight = Number(Attribute(xml, "defaultRowHeight"));
							break;
						case "col":
							// min and max are 1-based in the file and stored 0-based; a missing
							// width becomes 8.43 and a missing style -1.
							sheet.Columns.Add(new XColumn
							{
								Min = (int)Number(Attribute(xml, "min")) - 1,
								Max = (int)Number(Attribute(xml, "max")) - 1,
								Width = Attribute(xml, "width") != null ? Number(Attribute(xml, "width")) : 8.43,
								Style = Attribute(xml, "style") != null ? (int)Number(Attribute(xml, "style")) : -1,
								Hidden = Attribute(xml, "hidden") == "1" || Attribute(xml, "hidden") == "true",
							});
							break;
						case "sheetData":
							// Column styles decide whether a cell with no s attribute must keep style 0
							// explicitly, so that it does not take the column's style.
							columnStyles = new int[XSheet.MAX_COLUMNS];
							// The cols element comes before sheetData, so Columns is complete
							// here; a style of -1 becomes 0, and a min below 0 is clipped to 0.
							foreach (XColumn c in sheet.Columns)
								for (int j = Math.Max(0, c.Min); j <= c.Max && j < columnStyles.Length; j++)
									columnStyles[j] = Math.Max(c.Style, 0);
							break;
						case "row":
							// r is 1-based, so r="5" gives row 4; a row without r follows the
							// previous row.
							nRow = Attribute(xml, "r") != null ? (int)Number(Attribute(xml, "r")) - 1 : nRow + 1;
							nColumn = -1;
							row = sheet.GetOrAddRow(nRow);
							// A row style counts only with customFormat="1", and a height only
							// with customHeight="1".
							if (Attribute(xml, "s") != null && Attribute(xml, "customFormat") == "1")
								row.Style = (int)Number(Attribute(xml, "s"));
							if (Attribute(xml, "ht") != null && Attribute(xml, "customHeight") == "1")
								row.Height = Number(Attribute(xml, "ht"));
							break;
						case "c":
							if (row == null) break;
							string strRef = Attribute(xml, "r");
							if (strRef != null)
							{
								int nRefRow;
								// The row part of the reference is ignored; the cell belongs to
								// the enclosing row.
								XlsxRef.Parse(strRef, out nRefRow, out nColumn);
							}
							else
								nColumn++;
							int nStyle = Attribute(xml, "s") != null ? (int)Number(Attribute(xml, "s")) : 0;
							object value = ReadCell(xml, Attribute(xml, "t"), sharedStrings, styles, nStyle);
							// Style 0 is stored explicitly only when the row or column has a style
							// it would otherwise inherit; for example, a cell without s in a
							// column of style 3 gets style 0.
							if (nStyle > 0 || row.Style >= 0 || (columnStyles != null && nColumn < columnStyles.Length && columnStyles[nColumn] > 0))
								row.SetStyle(nColumn, nStyle);
							// A self-closing c gives null and sets no value, though its style may
							// already have been kept above.
							if (value != null)
								row.SetValue(nColumn, value);
							break;
						case "autoFilter":
							XRange range = Range(sheet, Attribute(xml, "ref"));
							if (range != null) sheet.AutoFilter = range;
							break;
						case "hyperlink":
							XRange cell = Range(sheet, Attribute(xml, "ref"));
							if (cell == null) break;
							string strLocation = Attribute(xml, "location");
							Relationship rel;
							string strId = xml.GetAttribute("id", NS_REL);
							// An internal location gets a leading #, so Sheet2!A1 becomes
							// #Sheet2!A1; otherwise r:id resolves to the relationship's target,
							// and a link with neither is dropped.
							if (strLocation != null) strLocation = "#" + strLocation;
							else if (strId != null && linkRels.TryGetValue(strId, out rel)) strLocation = rel.Target;
							if (strLocation != null)
								sheet.Hyperlinks.Add(new XHyperlink { Row = cell.Row1, Column = cell.Column1, Location = strLocation });
							break;
					}
				}
			}
		}

		/// <summary>セル（c 要素）の値を読みます。読み終わると c の終わりにいます。</summary>
		private static object ReadCell(XmlReader xml, string strType, List<string> sharedStrings, XStyles styles, int nStyle)
		{
			// The reader stays on the self-closing c, and the caller's next Read moves past it.
			if (xml.IsEmptyElement)
				return null;
			string strValue = null, strFormula = null, strInline = null;
			// The loop ends only at the end tag at the c element's own depth, so end tags of
			// nested elements such as is or t do not stop it.
			int nDepth = xml.Depth;
			xml.Read();
			while (!xml.EOF && !(xml.NodeType == XmlNodeType.EndElement && xml.Depth == nDepth))
			{
				if (xml.NodeType == XmlNodeType.Element)
				{
					// ReadElementContentAsString and Skip already move to the next node.
					if (xml.LocalName == "v") { strValue = xml.ReadElementContentAsString(); continue; }
					if (xml.LocalName == "f") { strFormula = xml.ReadElementContentAsString(); continue; }
					if (xml.LocalName == "t") { strInline = (strInline ?? "") + xml.ReadElementContentAsString(); continue; }
					if (xml.LocalName == "rPh") { xml.Skip(); continue; }
				}
				xml.Read();
			}

			// A link formula stays a formula so that the view can show and follow it; other
			// formulas give their cached value, or stay formulas when there is none.
			if (!string.IsNullOrEmpty(strFormula) && (strValue == null || strFormula.TrimStart().StartsWith("HYPERLINK(", StringComparison.OrdinalIgnoreCase)))
				return new XFormula(strFormula);

			// Without a formula, or with a cached value for a non-link formula, the t attribute
			// decides: s indexes shared strings, inlineStr uses the joined t text, str and e keep
			// the text, b becomes a bool, and d becomes a date, staying a string if it does not
			// parse.
			switch (strType)
			{
				case "s":
					int nIndex;
					// An index that does not parse, or that is at or past the end of the list,
					// gives null.
					return strValue != null && int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out nIndex) && nIndex < sharedStrings.Count ? sharedStrings[nIndex] : null;
				case "inlineStr":
					return strInline ?? "";
				case "str":
				case "e":
					return strValue;
				case "b":
					return strValue == "1" || strValue == "true";
				case "d":
					DateTime date;
					return DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date) ? date : strValue;
			}
			if (strValue == null)
				return null;
			double d;
			// A numeric or untyped cell whose text does not parse keeps that text as a string.
			if (!double.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return strValue;
			// A number in a date format is a date, as the spreadsheet shows it.
			if (styles.IsDateFormat(nStyle) && d >= -657435 && d <= 2958465.99999999)
				return DateTime.FromOADate(d);
			// For example, 3.5 in a general style stays the double 3.5; the bounds keep the value
			// within what DateTime.FromOADate accepts, so an out-of-range number in a date style
			// stays a double.
			return d;
		}

		private static string Attribute(XmlReader xml, string strName)
		{
			return xml.GetAttribute(strName);
		}

		private static double Number(string str)
		{
			double d;
			// Invariant culture makes "8.43" parse in any locale; null or unparsable text gives 0,
			// which covers missing min, max, xSplit and ySplit.
			return str != null && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		/// <summary>"A1" または "A1:C10" を範囲にします</summary>
		private static XRange Range(XSheet sheet, string strRef)
		{
			if (string.IsNullOrEmpty(strRef)) return null;
			// Dropping $ makes $A$1:$C$10 parse like A1:C10; a single cell gives a one-cell range.
			string[] parts = strRef.Replace("$", "").Split(':');
			int nRow1, nColumn1, nRow2, nColumn2;
			XlsxRef.Parse(parts[0], out nRow1, out nColumn1);
			if (parts.Length > 1) XlsxRef.Parse(parts[1], out nRow2, out nColumn2);
			else { nRow2 = nRow1; nColumn2 = nColumn1; }
			// Any negative index gives null, so a bad ref sets no filter or link.
			if (nRow1 < 0 || nColumn1 < 0 || nRow2 < 0 || nColumn2 < 0) return null;
			return new XRange(sheet, nRow1, nColumn1, nRow2, nColumn2);
		}
	}
}
