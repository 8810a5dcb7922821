/*
 * Holds a workbook's numbered list of cell styles, reuses an existing number whenever a requested
 * style has the same content key, and converts the list to and from the styles.xml part of a
 * spreadsheet package. Callers get numbers from Derive or Import and render-ready XCellFormat
 * objects from GetCellFormat, whose colours XColorResolver resolves from theme, palette or RGB
 * values. XStyle holds one style's raw values, while XColor and XBorderLine keep colours and
 * border sides as written in the file; XStyleChange describes a partial edit. Every public access
 * to the list, the key table and the format cache takes one lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XStyles は、ワークブックのセル Style（cellXfs）一覧を担当します。番号 0 は既定の Style です。
	/// </summary>
	public sealed class XStyles
	{
		private const string NS_MAIN = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

		/// <summary>番号順の Style 一覧</summary>
		private readonly List<XStyle> m_styles = new List<XStyle>();

		/// <summary>同じ内容の Style を使い回すための、内容から番号への表</summary>
		private readonly Dictionary<string, int> m_index = new Dictionary<string, int>(StringComparer.Ordinal);

		/// <summary>番号ごとの表示用書式。同じ番号には同じインスタンスを返します。</summary>
		private readonly Dictionary<int, XCellFormat> m_formats = new Dictionary<int, XCellFormat>();

		/// <summary>
		/// Guards m_styles, m_index and m_formats. Get and Add take no lock and assume the caller
		/// already holds it; Parse fills a fresh instance that no other code can reach yet.
		/// </summary>
		private readonly object m_lock = new object();

		/// <summary>既定の Style だけを持つ一覧を作成します</summary>
		public XStyles()
		{
			// Style 0 exists from here on, and Parse keeps at least one entry too, so Get can fall
			// back to it.
			Add(new XStyle());
		}

		/// <summary>Style の数を取得します</summary>
		public int Count { get { lock (m_lock) return m_styles.Count; } }

		/// <summary>指定された Style に変更を加えた Style の番号を取得します。同じ内容の Style があればその番号を返します。</summary>
		/// <param name="nBaseStyle">元の Style 番号</param>
		/// <param name="change">変更内容</param>
		/// <returns>Style 番号</returns>
		public int Derive(int nBaseStyle, XStyleChange change)
		{
			lock (m_lock)
			{
				// The base is cloned so stored styles never change, which keeps the per-number
				// format cache valid. A base number out of range starts from style 0. Deriving
				// Bold=true from style 0 twice returns the same new number both times.
				XStyle style = Get(nBaseStyle).Clone();
				change.ApplyTo(style);
				return Add(style);
			}
		}

		/// <summary>指定された Style が太字なら真</summary>
		public bool IsBold(int nStyle)
		{
			lock (m_lock) return Get(nStyle).Bold;
		}

		/// <summary>指定された Style の表示形式が日付・時刻なら真</summary>
		public bool IsDateFormat(int nStyle)
		{
			lock (m_lock) return XNumberFormat.IsDate(Get(nStyle).NumberFormat);
		}

		/// <summary>指定された Style の表示用書式を取得します</summary>
		/// <param name="nStyle">Style 番号</param>
		/// <param name="colors">色の解決に使うワークブックの色</param>
		/// <returns>書式。同じ番号には同じインスタンスを返します。</returns>
		public XCellFormat GetCellFormat(int nStyle, XColorResolver colors)
		{
			lock (m_lock)
			{
				// Out-of-range numbers use style 0. The cache is keyed by number alone, so the
				// resolver passed on the first call for a number decides the colours returned on
				// every later call.
				if (nStyle < 0 || nStyle >= m_styles.Count) nStyle = 0;
				XCellFormat format;
				if (!m_formats.TryGetValue(nStyle, out format))
				{
					format = m_styles[nStyle].ToCellFormat(colors);
					m_formats.Add(nStyle, format);
				}
				return format;
			}
		}

		/// <summary>別のワークブックの Style を取り込み、この一覧での番号を返します</summary>
		internal int Import(XStyles source, int nStyle)
		{
			XStyle style;
			// The source lock is released before this list's lock is taken, so the two are never
			// held together.
			lock (source.m_lock) style = source.Get(nStyle).Clone();
			lock (m_lock) return Add(style);
		}

		/// <summary>指定された番号の Style を取得します。範囲外は既定の Style です。</summary>
		internal XStyle Get(int nStyle)
		{
			// The caller holds m_lock.
			return nStyle >= 0 && nStyle < m_styles.Count ? m_styles[nStyle] : m_styles[0];
		}

		/// <summary>Style を追加します。同じ内容があればその番号を返します。</summary>
		private int Add(XStyle style)
		{
			// The key covers every XStyle field, so two styles that differ only in WrapText get
			// different numbers.
			string strKey = style.Key();
			int nIndex;
			if (m_index.TryGetValue(strKey, out nIndex))
				return nIndex;
			// New entries are appended, so numbers already handed out never change.
			nIndex = m_styles.Count;
			m_styles.Add(style);
			m_index.Add(strKey, nIndex);
			return nIndex;
		}

		#region styles.xml

		/// <summary>styles.xml を作成します</summary>
		public byte[] ToBytes()
		{
			lock (m_lock)
			{
				// Fonts, fills, borders and custom number formats are shared between styles that
				// have the same one; fill 0 and 1 are the two that every styles.xml starts with.
				var fonts = new List<string>();
				// The fills list and fillStyles begin with two matching entries so their indexes
				// line up. The two null owners are never read, because fills 0 and 1 are written
				// from their pattern names.
				var fills = new List<string> { "none", "gray125" };
				var borders = new List<string>();
				var numFmts = new Dictionary<string, int>(StringComparer.Ordinal);
				// These arrays map each style number to its entry in the font, fill and border
				// lists and to its number format id.
				var fontOf = new int[m_styles.Count];
				var fillOf = new int[m_styles.Count];
				var borderOf = new int[m_styles.Count];
				var numFmtOf = new int[m_styles.Count];
				var fontStyles = new List<XStyle>();
				var fillStyles = new List<XStyle> { null, null };
				var borderStyles = new List<XStyle>();
				for (int i = 0; i < m_styles.Count; i++)
				{
					XStyle s = m_styles[i];
					// Entries are added in order of first use. Style 0 comes first, so its font
					// and border are entry 0, which the master format in cellStyleXfs also uses.
					fontOf[i] = IndexOf(fonts, fontStyles, s.FontKey(), s);
					// A style with no fill colour uses fill 0.
					fillOf[i] = s.Fill.IsSet ? IndexOf(fills, fillStyles, s.Fill.Key(), s) : 0;
					borderOf[i] = IndexOf(borders, borderStyles, s.BorderKey(), s);
					int nId = XNumberFormat.BuiltInId(s.NumberFormat);
					if (nId < 0 && !numFmts.TryGetValue(s.NumberFormat, out nId))
					{
						// Custom codes are numbered from 164 in order of first use, so the first
						// two new codes get 164 and 165. A code equal to a built-in one keeps its
						// built-in number.
						nId = 164 + numFmts.Count;
						numFmts.Add(s.NumberFormat, nId);
					}
					numFmtOf[i] = nId;
				}

				var stream = new MemoryStream();
				// UTF-8 without a byte order mark; WriteStartDocument(true) marks the document
				// standalone.
				using (var xml = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
				{
					xml.WriteStartDocument(true);
					xml.WriteStartElement("styleSheet", NS_MAIN);
					// The numFmts element is written only when at least one custom code exists.
					if (numFmts.Count > 0)
					{
						xml.WriteStartElement("numFmts", NS_MAIN);
						xml.WriteAttributeString("count", Text(numFmts.Count));
						foreach (var pair in numFmts)
						{
							xml.WriteStartElement("numFmt", NS_MAIN);
							xml.WriteAttributeString("numFmtId", Text(pair.Value));
							xml.WriteAttributeString("formatCode", pair.Key);
							xml.WriteEndElement();
						}
						xml.WriteEndElement();
					}

					xml.WriteStartElement("fonts", NS_MAIN);
					xml.WriteAttributeString("count", Text(fontStyles.Count));
					foreach (XStyle s in fontStyles)
					{
						// Children go in the order b, i, strike, u, sz, color, name, and a colour
						// is written only when set.
						xml.WriteStartElement("font", NS_MAIN);
						if (s.Bold) xml.WriteElementString("b", NS_MAIN, null);
						if (s.Italic) xml.WriteElementString("i", NS_MAIN, null);
						if (s.Strike) xml.WriteElementString("strike", NS_MAIN, null);
						if (s.Underline) xml.WriteElementString("u", NS_MAIN, null);
						WriteValue(xml, "sz", s.FontSize.ToString(CultureInfo.InvariantCulture));
						s.FontColor.Write(xml, "color");
						WriteValue(xml, "name", s.FontName);
						xml.WriteEndElement();
					}
					xml.WriteEndElement();

					xml.WriteStartElement("fills", NS_MAIN);
					xml.WriteAttributeString("count", Text(fillStyles.Count));
					for (int i = 0; i < fillStyles.Count; i++)
					{
						xml.WriteStartElement("fill", NS_MAIN);
						xml.WriteStartElement("patternFill", NS_MAIN);
						// Fills 0 and 1 are bare patterns; every later fill is solid, with the
						// owning style's colour as fgColor.
						if (i < 2)
							xml.WriteAttributeString("patternType", fills[i]);
						else
						{
							xml.WriteAttributeString("patternType", "solid");
							fillStyles[i].Fill.Write(xml, "fgColor");
							xml.WriteStartElement("bgColor", NS_MAIN);
							xml.WriteAttributeString("indexed", "64");
							xml.WriteEndElement();
						}
						xml.WriteEndElement();
						xml.WriteEndElement();
					}
					xml.WriteEndElement();

					xml.WriteStartElement("borders", NS_MAIN);
					xml.WriteAttributeString("count", Text(borderStyles.Count));
					foreach (XStyle s in borderStyles)
					{
						xml.WriteStartElement("border", NS_MAIN);
						s.Left.Write(xml, "left");
						s.Right.Write(xml, "right");
						s.Top.Write(xml, "top");
						s.Bottom.Write(xml, "bottom");
						// Every border writes all four sides, empty ones included, plus an empty
						// diagonal.
						xml.WriteElementString("diagonal", NS_MAIN, null);
						xml.WriteEndElement();
					}
					xml.WriteEndElement();

					// A single master format; each cellXfs entry points to it with xfId 0.
					xml.WriteStartElement("cellStyleXfs", NS_MAIN);
					xml.WriteAttributeString("count", "1");
					xml.WriteStartElement("xf", NS_MAIN);
					xml.WriteAttributeString("numFmtId", "0");
					xml.WriteAttributeString("fontId", Text(fontOf[0]));
					xml.WriteAttributeString("fillId", "0");
					xml.WriteAttributeString("borderId", "0");
					xml.WriteEndElement();
					xml.WriteEndElement();

					xml.WriteStartElement("cellXfs", NS_MAIN);
					xml.WriteAttributeString("count", Text(m_styles.Count));
					for (int i = 0; i < m_styles.Count; i++)
					{
						XStyle s = m_styles[i];
						xml.WriteStartElement("xf", NS_MAIN);
						xml.WriteAttributeString("numFmtId", Text(numFmtOf[i]));
						xml.WriteAttributeString("fontId", Text(fontOf[i]));
						xml.WriteAttributeString("fillId", Text(fillOf[i]));
						xml.WriteAttributeString("borderId", Text(borderOf[i]));
						xml.WriteAttributeString("xfId", "0");
						// An apply flag is written only when the entry is not the first in its
						// list; a bold style whose font is entry 1 gets applyFont.
						if (numFmtOf[i] != 0) xml.WriteAttributeString("applyNumberFormat", "1");
						if (fontOf[i] != 0) xml.WriteAttributeString("applyFont", "1");
						if (fillOf[i] != 0) xml.WriteAttributeString("applyFill", "1");
						if (borderOf[i] != 0) xml.WriteAttributeString("applyBorder", "1");
						// Alignment attributes appear only where they differ from general, bottom,
						// 0 and false, the same defaults Parse assumes when they are missing.
						if (s.HasAlignment())
						{
							xml.WriteAttributeString("applyAlignment", "1");
							xml.WriteStartElement("alignment", NS_MAIN);
							if (s.Horizontal != "general") xml.WriteAttributeString("horizontal", s.Horizontal);
							if (s.Vertical != "bottom") xml.WriteAttributeString("vertical", s.Vertical);
							if (s.TextRotation != 0) xml.WriteAttributeString("textRotation", Text(s.TextRotation));
							if (s.WrapText) xml.WriteAttributeString("wrapText", "1");
							if (s.Indent != 0) xml.WriteAttributeString("indent", Text(s.Indent));
							xml.WriteEndElement();
						}
						xml.WriteEndElement();
					}
					xml.WriteEndElement();

					// One cellStyle named Normal points to the master format.
					xml.WriteStartElement("cellStyles", NS_MAIN);
					xml.WriteAttributeString("count", "1");
					xml.WriteStartElement("cellStyle", NS_MAIN);
					xml.WriteAttributeString("name", "Normal");
					xml.WriteAttributeString("xfId", "0");
					xml.WriteAttributeString("builtinId", "0");
					xml.WriteEndElement();
					xml.WriteEndElement();

					xml.WriteEndElement();
					xml.WriteEndDocument();
				}
				// Read after the using block, so the writer has flushed and closed the document.
				return stream.ToArray();
			}
		}

		/// <summary>styles.xml から Style 一覧を読み込みます</summary>
		/// <param name="stream">styles.xml</param>
		/// <returns>Style 一覧。番号はファイルの cellXfs の順です。</returns>
		internal static XStyles Parse(Stream stream)
		{
			XNamespace ns = NS_MAIN;
			XElement root = XDocument.Load(stream).Root;
			var numFmts = new Dictionary<int, string>();
			foreach (XElement e in Elements(root, ns, "numFmts", "numFmt"))
				numFmts[Int(e, "numFmtId", 0)] = (string)e.Attribute("formatCode") ?? "General";
			var fonts = new List<XElement>(Elements(root, ns, "fonts", "font"));
			var fills = new List<XElement>(Elements(root, ns, "fills", "fill"));
			var borders = new List<XElement>(Elements(root, ns, "borders", "border"));

			var styles = new XStyles();
			// The constructor's default style is removed so that numbers match the file's cellXfs
			// from 0.
			styles.m_styles.Clear();
			styles.m_index.Clear();
			foreach (XElement xf in Elements(root, ns, "cellXfs", "xf"))
			{
				var s = new XStyle();
				int nFont = Int(xf, "fontId", 0);
				// A font, fill or border index past the end of its list leaves the XStyle defaults
				// in place.
				if (nFont < fonts.Count)
				{
					XElement font = fonts[nFont];
					s.Bold = Flag(font.Element(ns + "b"));
					s.Italic = Flag(font.Element(ns + "i"));
					s.Strike = Flag(font.Element(ns + "strike"));
					XElement u = font.Element(ns + "u");
					// A u element with no val means underlined; only val="none" turns it off.
					s.Underline = u != null && (string)u.Attribute("val") != "none";
					XElement sz = font.Element(ns + "sz");
					if (sz != null) s.FontSize = float.Parse((string)sz.Attribute("val"), CultureInfo.InvariantCulture);
					XElement name = font.Element(ns + "name");
					if (name != null) s.FontName = (string)name.Attribute("val");
					s.FontColor = XColor.Parse(font.Element(ns + "color"));
				}
				int nFill = Int(xf, "fillId", 0);
				if (nFill < fills.Count)
				{
					XElement pattern = fills[nFill].Element(ns + "patternFill");
					// Only solid pattern fills keep a colour; any other pattern reads as no fill.
					if (pattern != null && (string)pattern.Attribute("patternType") == "solid")
						s.Fill = XColor.Parse(pattern.Element(ns + "fgColor"));
				}
				int nBorder = Int(xf, "borderId", 0);
				if (nBorder < borders.Count)
				{
					XElement border = borders[nBorder];
					s.Left = XBorderLine.Parse(border.Element(ns + "left"), ns);
					s.Right = XBorderLine.Parse(border.Element(ns + "right"), ns);
					s.Top = XBorderLine.Parse(border.Element(ns + "top"), ns);
					s.Bottom = XBorderLine.Parse(border.Element(ns + "bottom"), ns);
				}
				int nNumFmt = Int(xf, "numFmtId", 0);
				string strCode;
				// Codes from the file's numFmts win over built-in numbers; unknown numbers become
				// General through BuiltInCode.
				s.NumberFormat = numFmts.TryGetValue(nNumFmt, out strCode) ? strCode : XNumberFormat.BuiltInCode(nNumFmt);
				XElement alignment = xf.Element(ns + "alignment");
				if (alignment != null)
				{
					s.Horizontal = (string)alignment.Attribute("horizontal") ?? "general";
					s.Vertical = (string)alignment.Attribute("vertical") ?? "bottom";
					s.TextRotation = Int(alignment, "textRotation", 0);
					s.Indent = Int(alignment, "indent", 0);
					s.WrapText = Flag(alignment, "wrapText");
				}
				// Every xf keeps its own number, even when two are alike, because cells refer to
				// them by number.
				string strKey = s.Key();
				// m_index keeps the first number for a key, so a later Derive that produces the
				// same content reuses the first of several alike entries.
				if (!styles.m_index.ContainsKey(strKey))
					styles.m_index.Add(strKey, styles.m_styles.Count);
				styles.m_styles.Add(s);
			}
			// A file with no cellXfs still gets style 0.
			if (styles.m_styles.Count == 0)
				styles.Add(new XStyle());
			return styles;
		}

		private static IEnumerable<XElement> Elements(XElement root, XNamespace ns, string strList, string strItem)
		{
			XElement list = root.Element(ns + strList);
			// A missing list element gives an empty sequence rather than null.
			return list != null ? list.Elements(ns + strItem) : new XElement[0];
		}

		private static int Int(XElement e, string strName, int nDefault)
		{
			int n;
			string str = (string)e.Attribute(strName);
			// A missing or non-numeric attribute gives the default, so fontId="x" reads as 0.
			return str != null && int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : nDefault;
		}

		/// <summary>b, i などの要素が真を表すか（val="0" / "false" なら偽）</summary>
		private static bool Flag(XElement e)
		{
			// An element with no val counts as true, so <b/> means bold; a missing element means
			// false.
			return e != null && Flag(e, "val", true);
		}

		private static bool Flag(XElement e, string strName, bool bDefault = false)
		{
			string str = (string)e.Attribute(strName);
			// Once the attribute exists, only "1" and "true" are true; "0", "false" and anything
			// else are false.
			return str == null ? bDefault : (str == "1" || str == "true");
		}

		private static int IndexOf(List<string> keys, List<XStyle> owners, string strKey, XStyle style)
		{
			// Linear search by key. owners grows in step with keys, so owners[n] is the first
			// style that used entry n and supplies the values written for it.
			int n = keys.IndexOf(strKey);
			if (n >= 0) return n;
			keys.Add(strKey);
			owners.Add(style);
			return keys.Count - 1;
		}

		private static void WriteValue(XmlWriter xml, string strName, string strValue)
		{
			xml.WriteStartElement(strName, NS_MAIN);
			xml.WriteAttributeString("val", strValue);
			xml.WriteEndElement();
		}

		private static string Text(int n)
		{
			return n.ToString(CultureInfo.InvariantCulture);
		}

		#endregion
	}

	/// <summary>
	/// 一つの Style（フォント、塗りつぶし、罫線、表示形式、配置）の内容です。
	/// </summary>
	internal sealed class XStyle
	{
		/// <summary>
		/// Parse keeps these defaults for anything the file leaves out.
		/// </summary>
		public string FontName = "ＭＳ Ｐゴシック";
		public float FontSize = 11;
		public bool Bold, Italic, Underline, Strike;
		public XColor FontColor;
		public XColor Fill;
		public XBorderLine Left, Right, Top, Bottom;
		public string NumberFormat = "General";
		public string Horizontal = "general";
		public string Vertical = "bottom";
		public bool WrapText;
		public int TextRotation;
		public int Indent;

		public XStyle Clone()
		{
			// A shallow copy is a full copy here, because every field is a value, a struct of
			// values and strings, or a string. Changing the copy never touches the original.
			return (XStyle)MemberwiseClone();
		}

		public bool HasAlignment()
		{
			// These are the same defaults that ToBytes leaves out and Parse assumes.
			return Horizontal != "general" || Vertical != "bottom" || WrapText || TextRotation != 0 || Indent != 0;
		}

		public string FontKey()
		{
			// The size is formatted with invariant culture so the key does not change with locale.
			// Booleans join as True or False.
			return string.Join("|", FontName, FontSize.ToString(CultureInfo.InvariantCulture), Bold, Italic, Underline, Strike, FontColor.Key());
		}

		public string BorderKey()
		{
			return string.Join("|", Left.Key(), Right.Key(), Top.Key(), Bottom.Key());
		}

		public string Key()
		{
			// Fields are joined with "/" and the font and border parts use "|" inside, so keys of
			// different styles do not collide.
			return string.Join("/", FontKey(), Fill.Key(), BorderKey(), NumberFormat, Horizontal, Vertical, WrapText, TextRotation, Indent);
		}

		public XCellFormat ToCellFormat(XColorResolver colors)
		{
			// Colours are resolved here. An unset colour or a null resolver gives Empty, meaning
			// automatic colour or no fill. NumberFormatId is -1 for custom codes.
			return new XCellFormat
			{
				FontName = FontName,
				FontSize = FontSize,
				Bold = Bold,
				Italic = Italic,
				Underline = Underline,
				Strike = Strike,
				FontColor = FontColor.Resolve(colors),
				FillColor = Fill.Resolve(colors),
				NumberFormat = NumberFormat,
				NumberFormatId = XNumberFormat.BuiltInId(NumberFormat),
				HorizontalAlignment = Horizontal,
				VerticalAlignment = Vertical,
				WrapText = WrapText,
				TextRotation = TextRotation,
				Indent = Indent,
				Left = Left.ToCellBorder(colors),
				Right = Right.ToCellBorder(colors),
				Top = Top.ToCellBorder(colors),
				Bottom = Bottom.ToCellBorder(colors),
			};
		}
	}

	/// <summary>
	/// ファイルに書かれた形のままの色（rgb / theme / indexed と明暗）。
	/// </summary>
	internal struct XColor
	{
		/// <summary>
		/// Rgb is hex text as written. Theme and Indexed are -1 when absent, and IsSet false means
		/// no colour at all.
		/// </summary>
		public string Rgb;
		public int Theme;
		public int Indexed;
		public double Tint;
		public bool IsSet;

		public static XColor FromColor(Color color)
		{
			// Color.Empty gives an unset colour, which is how XStyleChange removes a font colour
			// or fill.
			if (color.IsEmpty) return new XColor();
			// Stored as eight hex digits in ARGB order: opaque Color.Red gives "FFFF0000".
			return new XColor { IsSet = true, Rgb = color.ToArgb().ToString("X8"), Theme = -1, Indexed = -1 };
		}

		public static XColor Parse(XElement e)
		{
			if (e == null) return new XColor();
			var color = new XColor { IsSet = true, Rgb = (string)e.Attribute("rgb"), Theme = -1, Indexed = -1 };
			int n;
			if (int.TryParse((string)e.Attribute("theme"), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) color.Theme = n;
			if (int.TryParse((string)e.Attribute("indexed"), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) color.Indexed = n;
			double d;
			if (double.TryParse((string)e.Attribute("tint"), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) color.Tint = d;
			// An element with none of rgb, theme or indexed, for example one with only a tint,
			// reads as unset.
			if (color.Rgb == null && color.Theme < 0 && color.Indexed < 0) color.IsSet = false;
			return color;
		}

		public string Key()
		{
			// Unset colours all share the empty key, whatever other values they still hold.
			return IsSet ? string.Join(",", Rgb, Theme, Indexed, Tint.ToString("R", CultureInfo.InvariantCulture)) : "";
		}

		public void Write(XmlWriter xml, string strName)
		{
			if (!IsSet) return;
			xml.WriteStartElement(strName, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
			if (Rgb != null) xml.WriteAttributeString("rgb", Rgb);
			if (Theme >= 0) xml.WriteAttributeString("theme", Theme.ToString(CultureInfo.InvariantCulture));
			if (Indexed >= 0) xml.WriteAttributeString("indexed", Indexed.ToString(CultureInfo.InvariantCulture));
			// A tint of 0 is left out, and Parse reads a missing tint as 0.
			if (Tint != 0) xml.WriteAttributeString("tint", Tint.ToString("R", CultureInfo.InvariantCulture));
			xml.WriteEndElement();
		}

		public Color Resolve(XColorResolver colors)
		{
			// An unset colour or a null resolver gives Empty.
			return IsSet && colors != null ? colors.Resolve(this) : Color.Empty;
		}
	}

	/// <summary>
	/// 罫線の一辺（線の種類と色）。
	/// </summary>
	internal struct XBorderLine
	{
		public string Style;
		public XColor Color;

		public static XBorderLine Parse(XElement e, XNamespace ns)
		{
			if (e == null) return new XBorderLine();
			return new XBorderLine { Style = (string)e.Attribute("style"), Color = XColor.Parse(e.Element(ns + "color")) };
		}

		/// <summary>
		/// A null, empty or "none" style means no line, and Key, Write and ToCellBorder then ignore
		/// the colour.
		/// </summary>
		public bool IsNone { get { return string.IsNullOrEmpty(Style) || Style == "none"; } }

		public string Key()
		{
			return IsNone ? "" : Style + ":" + Color.Key();
		}

		public void Write(XmlWriter xml, string strName)
		{
			// The side element is written even for no line, as an empty element.
			xml.WriteStartElement(strName, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
			if (!IsNone)
			{
				xml.WriteAttributeString("style", Style);
				Color.Write(xml, "color");
			}
			xml.WriteEndElement();
		}

		public XCellBorder ToCellBorder(XColorResolver colors)
		{
			if (IsNone) return new XCellBorder { IsNone = true, Style = "none" };
			Color color = Color.Resolve(colors);
			// Thick lines are drawn as three pixel lines, medium ones as two, all others as one.
			int nWidth = Style == "thick" ? 3 : Style.StartsWith("medium", StringComparison.Ordinal) ? 2 : 1;
			// "mediumDashed" gives width 2, "thick" 3 and "hair" 1. A missing or unresolved colour
			// is drawn black.
			return new XCellBorder { Style = Style, Color = color.IsEmpty ? System.Drawing.Color.Black : color, Width = nWidth };
		}
	}

	/// <summary>
	/// Style の変更内容です。設定した項目だけが変わります。
	/// </summary>
	public sealed class XStyleChange
	{
		public bool? Bold;
		public bool? Underline;
		public Color? FontColor;
		public Color? FillColor;
		public string NumberFormat;
		public string HorizontalAlignment;
		/// <summary>下罫線の種類（"thin", "medium", "thick", "none"）</summary>
		public string BottomBorderStyle;
		public Color? BottomBorderColor;

		internal void ApplyTo(XStyle style)
		{
			if (Bold.HasValue) style.Bold = Bold.Value;
			if (Underline.HasValue) style.Underline = Underline.Value;
			// Passing Color.Empty stores an unset colour, which removes a font colour or fill.
			if (FontColor.HasValue) style.FontColor = XColor.FromColor(FontColor.Value);
			if (FillColor.HasValue) style.Fill = XColor.FromColor(FillColor.Value);
			if (NumberFormat != null) style.NumberFormat = NumberFormat;
			if (HorizontalAlignment != null) style.Horizontal = HorizontalAlignment;
			// Bottom is a struct field of the class, so setting its Style changes the style in
			// place. The colour stays as it was unless BottomBorderColor is also set.
			if (BottomBorderStyle != null) style.Bottom.Style = BottomBorderStyle;
			if (BottomBorderColor.HasValue) style.Bottom.Color = XColor.FromColor(BottomBorderColor.Value);
		}
	}

	/// <summary>
	/// 表示用に解決した一つの Style の書式です。
	/// </summary>
	public sealed class XCellFormat
	{
		public string FontName;
		public float FontSize;
		public bool Bold, Italic, Underline, Strike, WrapText;
		/// <summary>Empty は自動（黒）/ 塗りつぶしなし</summary>
		public Color FontColor, FillColor;
		public string NumberFormat;
		/// <summary>組み込みの表示形式の番号。ユーザー定義は -1。49 は文字列です。</summary>
		public int NumberFormatId;
		/// <summary>"general", "left", "center", "right", "centerContinuous" など</summary>
		public string HorizontalAlignment;
		/// <summary>"top", "center", "bottom" など</summary>
		public string VerticalAlignment;
		public int TextRotation;
		public int Indent;
		public XCellBorder Top, Bottom, Left, Right;
	}

	/// <summary>
	/// 表示用に解決した罫線の一辺です。
	/// </summary>
	public struct XCellBorder
	{
		/// <summary>
		/// When IsNone is true, ToCellBorder leaves Color empty and Width 0.
		/// </summary>
		public bool IsNone;
		public Color Color;
		/// <summary>"thin", "medium", "thick", "dashed", "dotted", "double" など</summary>
		public string Style;
		/// <summary>描く線の本数（太さ）</summary>
		public int Width;
	}

	/// <summary>
	/// ワークブックのテーマ色と既定のパレットから、ファイルに書かれた色を実際の色に解決します。
	/// </summary>
	public sealed class XColorResolver
	{
		/// <summary>theme 属性の番号順の色（lt1, dk1, lt2, dk2, accent1..6, hlink, folHlink）</summary>
		private readonly Color[] m_theme;

		/// <summary>indexed 属性の既定パレット（0..63）</summary>
		private static readonly int[] s_indexed =
		{
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
			0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
			0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
			0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
			0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
			0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
			0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
		};

		/// <summary>テーマ（theme1.xml）から色を読み取ります。テーマがなければ Office の既定色です。</summary>
		public XColorResolver(byte[] themeXml)
		{
			// names and defaults are parallel arrays in theme-number order. A default remains for
			// any entry the theme lacks or whose value cannot be parsed.
			string[] names = { "lt1", "dk1", "lt2", "dk2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };
			int[] defaults = { 0xFFFFFF, 0x000000, 0xE7E6E6, 0x44546A, 0x4472C4, 0xED7D31, 0xA5A5A5, 0xFFC000, 0x5B9BD5, 0x70AD47, 0x0563C1, 0x954F72 };
			m_theme = new Color[names.Length];
			XElement scheme = null;
			if (themeXml != null)
			{
				// Only the first clrScheme in the DrawingML namespace is read. Malformed XML is
				// ignored, and every entry keeps its default.
				try
				{
					XNamespace a = "http://schemas.openxmlformats.org/drawingml/2006/main";
					foreach (XElement e in XDocument.Load(new MemoryStream(themeXml)).Descendants(a + "clrScheme"))
					{
						scheme = e;
						break;
					}
				}
				catch (XmlException)
				{
				}
			}
			for (int i = 0; i < names.Length; i++)
			{
				int nRgb = defaults[i];
				if (scheme != null)
				{
					foreach (XElement e in scheme.Elements())
					{
						if (e.Name.LocalName != names[i]) continue;
						foreach (XElement c in e.Elements())
						{
							// sysClr keeps its colour in lastClr, and other colour elements keep
							// theirs in val. When several children parse, the last one wins.
							string str = (string)c.Attribute(c.Name.LocalName == "sysClr" ? "lastClr" : "val");
							int n;
							if (str != null && int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n)) nRgb = n;
						}
					}
				}
				// Alpha is forced to opaque, since the theme values carry only red, green and
				// blue.
				m_theme[i] = Color.FromArgb(unchecked((int)0xFF000000) | nRgb);
			}
		}

		internal Color Resolve(XColor color)
		{
			Color result;
			int n;
			// Theme comes first, then indexed, then rgb. A theme number of 12 or more falls
			// through to indexed or rgb, and an indexed number of 64 or more gives Empty. An rgb
			// of six digits or fewer is made opaque; longer text keeps its own alpha, so
			// "80FF0000" gives red with alpha 0x80.
			if (color.Theme >= 0 && color.Theme < m_theme.Length)
				result = m_theme[color.Theme];
			else if (color.Indexed >= 0)
				result = color.Indexed < s_indexed.Length ? Color.FromArgb(unchecked((int)0xFF000000) | s_indexed[color.Indexed]) : Color.Empty;
			else if (color.Rgb != null && int.TryParse(color.Rgb, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n))
				result = color.Rgb.Length <= 6 ? Color.FromArgb(unchecked((int)0xFF000000) | n) : Color.FromArgb(n);
			else
				return Color.Empty;
			// An Empty result is never tinted.
			return color.Tint == 0 || result.IsEmpty ? result : Tinted(result, color.Tint);
		}

		/// <summary>tint（-1..1）で明るさを変えた色。負なら暗く、正なら明るくします。</summary>
		private static Color Tinted(Color color, double dTint)
		{
			// A negative tint scales each channel toward 0 and a positive one moves it toward 255.
			// Channel 200 with tint -0.25 gives 150; with tint 0.5 it gives 227.5, which
			// Math.Round takes to the even 228. Alpha is kept.
			Func<int, int> apply = c => (int)Math.Round(dTint < 0 ? c * (1 + dTint) : c + (255 - c) * dTint);
			return Color.FromArgb(color.A, apply(color.R), apply(color.G), apply(color.B));
		}
	}
}
