/*
 * Turns a cell value into the text a spreadsheet would show for it under a number format code, and
 * maps built-in format numbers to codes and back for the style code. Format chooses a section by
 * value type and sign, Section splits the code on semicolons outside quotes, Tokens breaks one
 * section into kinds, and Apply sends those tokens down the text, date, General or numeric path.
 * Numeric sections are rewritten as a .NET custom format string; date sections are built piece by
 * piece by FormatDate, DatePart and IsMinute. Nothing is cached, and the only shared data are two
 * read-only tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace FileAuthorityDesigner.Xlsx
{
	/// <summary>
	/// XNumberFormat は、エクセルの表示形式でセルの値を表示用の文字列にします。
	/// </summary>
	public static class XNumberFormat
	{
		/// <summary>組み込みの表示形式（番号→書式）</summary>
		private static readonly Dictionary<int, string> s_builtIn = new Dictionary<int, string>
		{
			{ 0, "General" }, { 1, "0" }, { 2, "0.00" }, { 3, "#,##0" }, { 4, "#,##0.00" },
			{ 9, "0%" }, { 10, "0.00%" }, { 11, "0.00E+00" }, { 12, "# ?/?" }, { 13, "# ??/??" },
			{ 14, "yyyy/m/d" }, { 15, "d-mmm-yy" }, { 16, "d-mmm" }, { 17, "mmm-yy" },
			{ 18, "h:mm AM/PM" }, { 19, "h:mm:ss AM/PM" }, { 20, "h:mm" }, { 21, "h:mm:ss" }, { 22, "yyyy/m/d h:mm" },
			{ 37, "#,##0 ;(#,##0)" }, { 38, "#,##0 ;[Red](#,##0)" }, { 39, "#,##0.00;(#,##0.00)" }, { 40, "#,##0.00;[Red](#,##0.00)" },
			{ 45, "mm:ss" }, { 46, "[h]:mm:ss" }, { 47, "mm:ss.0" }, { 48, "##0.0E+0" }, { 49, "@" },
		};

		/// <summary>
		/// Bracket contents that are not elapsed-time units become colour tokens only when they
		/// match one of these eight names, compared without case. The name Green maps to Lime, the
		/// full-intensity green.
		/// </summary>
		private static readonly Dictionary<string, Color> s_colors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Black", Color.Black }, { "Blue", Color.Blue }, { "Cyan", Color.Cyan }, { "Green", Color.Lime },
			{ "Magenta", Color.Magenta }, { "Red", Color.Red }, { "White", Color.White }, { "Yellow", Color.Yellow },
		};

		/// <summary>組み込みの表示形式の書式を取得します。未知の番号は General です。</summary>
		public static string BuiltInCode(int nId)
		{
			string str;
			// Numbers missing from the table, such as 5 or anything from 164 up, give General
			// instead of failing.
			return s_builtIn.TryGetValue(nId, out str) ? str : "General";
		}

		/// <summary>書式が組み込みの表示形式なら番号、そうでなければ -1 を返します</summary>
		public static int BuiltInId(string strCode)
		{
			// Linear search compared without case, so "GENERAL" gives 0, and a custom code that
			// equals a built-in one is treated as that built-in number.
			foreach (var pair in s_builtIn)
				if (string.Equals(pair.Value, strCode, StringComparison.OrdinalIgnoreCase))
					return pair.Key;
			// A result of -1 makes the styles writer give the code a custom number.
			return -1;
		}

		/// <summary>書式が日付・時刻の表示形式なら真</summary>
		public static bool IsDate(string strCode)
		{
			// Only the first section decides, so "0;yyyy" is not a date. A null code is treated as
			// empty, which has no tokens and therefore is not a date.
			string str = Section(strCode ?? "", 0);
			foreach (Token token in Tokens(str))
				if (token.Kind == TokenKind.Date)
					return true;
			return false;
		}

		/// <summary>値を表示形式に従った文字列にします</summary>
		/// <param name="value">セルの値</param>
		/// <param name="strNumberFormat">表示形式</param>
		/// <param name="color">表示形式が指定する文字色。指定がなければ Empty</param>
		/// <returns>表示用の文字列</returns>
		public static string Format(object value, string strNumberFormat, out Color color)
		{
			// The colour stays Empty unless the chosen section holds a colour bracket; a null
			// value gives empty text.
			color = Color.Empty;
			if (value == null)
				return "";
			string strCode = string.IsNullOrEmpty(strNumberFormat) ? "General" : strNumberFormat;
			// A date shows as a date whatever its cell's format, as the xlsx writer stores it.
			if (value is DateTime && !IsDate(strCode)) strCode = XlsxWriter.DATE_FORMAT;
			if (value is bool)
				return (bool)value ? "TRUE" : "FALSE";
			if (value is string)
			{
				// Text goes through the fourth section, or the only section when it holds "@".
				string strText = Section(strCode, 3);
				// Example: "abc" under "[Red]@" comes back as "abc" with color set to Red. A code
				// such as "0.00" has no text section, so the string is returned unchanged.
				if (strText == null && strCode.IndexOf('@') >= 0 && strCode.IndexOf(';') < 0) strText = strCode;
				// With four sections the fourth is used even when it has no @, and then only its
				// literals appear.
				return strText == null ? (string)value : Apply(strText, 0, (string)value, ref color);
			}
			double d;
			// Dates become OLE Automation serial days, so noon adds 0.5. Only double and DateTime
			// are formatted; int, decimal and other types fall through to plain current-culture
			// text.
			if (value is DateTime) d = ((DateTime)value).ToOADate();
			else if (value is double) d = (double)value;
			else return Convert.ToString(value, CultureInfo.CurrentCulture);

			// Positive;negative;zero: the negative section shows the absolute value, since its
			// own signs or brackets stand for the minus.
			string strSection = Section(strCode, 0);
			// Example: -1234 under "#,##0;(#,##0)" renders 1234 with "(#,##0)" and shows (1,234).
			// With no second section, the first section gets the negative value and .NET writes
			// the minus sign. Zero uses the third section only when one exists.
			if (d < 0 && Section(strCode, 1) != null) { strSection = Section(strCode, 1); d = -d; }
			else if (d == 0 && Section(strCode, 2) != null) strSection = Section(strCode, 2);
			return Apply(strSection, d, null, ref color);
		}

		/// <summary>セミコロンで区切られた n 番目（0 から）のセクション。無ければ null</summary>
		private static string Section(string strCode, int n)
		{
			// A backslash copies itself and the next character, so an escaped semicolon stays
			// inside its section. Quotes and escapes are kept as written, for Tokens to interpret.
			var sections = new List<string>();
			var sb = new StringBuilder();
			bool bQuote = false;
			for (int i = 0; i < strCode.Length; i++)
			{
				char c = strCode[i];
				if (c == '"') bQuote = !bQuote;
				if (c == '\\' && i + 1 < strCode.Length) { sb.Append(c).Append(strCode[++i]); continue; }
				if (c == ';' && !bQuote) { sections.Add(sb.ToString()); sb.Clear(); continue; }
				sb.Append(c);
			}
			sections.Add(sb.ToString());
			// Past the last section the result is null. A code with no semicolon has one section,
			// and an empty code has one empty section.
			return n < sections.Count ? sections[n] : null;
		}

		private enum TokenKind { Literal, Color, Digit, Point, Comma, Percent, Exponent, Date, AmPm, Text, General }

		private struct Token
		{
			public TokenKind Kind;
			public string Text;
		}

		/// <summary>一つのセクションを字句に分けます</summary>
		private static List<Token> Tokens(string strSection)
		{
			var tokens = new List<Token>();
			int i = 0;
			// Checks run in this order: quoted text, backslash escape, underscore (a space in
			// place of the next character), star (dropped together with its fill character),
			// brackets, General, AM/PM, digit placeholders, point, comma, percent, @, exponent,
			// date letters. Anything else becomes a one-character literal.
			while (i < strSection.Length)
			{
				char c = strSection[i];
				char lower = char.ToLowerInvariant(c);
				if (c == '"')
				{
					// An unclosed quote runs to the end of the section.
					int j = strSection.IndexOf('"', i + 1);
					if (j < 0) j = strSection.Length;
					tokens.Add(new Token { Kind = TokenKind.Literal, Text = strSection.Substring(i + 1, Math.Max(0, j - i - 1)) });
					i = j + 1;
				}
				else if (c == '\\' && i + 1 < strSection.Length) { tokens.Add(new Token { Kind = TokenKind.Literal, Text = strSection[i + 1].ToString() }); i += 2; }
				else if (c == '_' && i + 1 < strSection.Length) { tokens.Add(new Token { Kind = TokenKind.Literal, Text = " " }); i += 2; }
				else if (c == '*' && i + 1 < strSection.Length) { i += 2; }
				else if (c == '[')
				{
					// Anything in brackets other than an elapsed-time unit or a known colour, such
					// as a condition, is dropped without a token.
					int j = strSection.IndexOf(']', i);
					if (j < 0) j = strSection.Length - 1;
					string strInner = strSection.Substring(i + 1, j - i - 1);
					string strLower = strInner.ToLowerInvariant();
					if (strLower == "h" || strLower == "hh" || strLower == "m" || strLower == "mm" || strLower == "s" || strLower == "ss")
						tokens.Add(new Token { Kind = TokenKind.Date, Text = "[" + strLower + "]" });
					else if (s_colors.ContainsKey(strInner))
						tokens.Add(new Token { Kind = TokenKind.Color, Text = strInner });
					i = j + 1;
				}
				else if (string.Compare(strSection, i, "General", 0, 7, StringComparison.OrdinalIgnoreCase) == 0) { tokens.Add(new Token { Kind = TokenKind.General }); i += 7; }
				else if (string.Compare(strSection, i, "AM/PM", 0, 5, StringComparison.OrdinalIgnoreCase) == 0) { tokens.Add(new Token { Kind = TokenKind.AmPm, Text = "AM/PM" }); i += 5; }
				else if (c == '0' || c == '#' || c == '?') { tokens.Add(new Token { Kind = TokenKind.Digit, Text = c.ToString() }); i++; }
				else if (c == '.') { tokens.Add(new Token { Kind = TokenKind.Point }); i++; }
				else if (c == ',') { tokens.Add(new Token { Kind = TokenKind.Comma }); i++; }
				else if (c == '%') { tokens.Add(new Token { Kind = TokenKind.Percent }); i++; }
				else if (c == '@') { tokens.Add(new Token { Kind = TokenKind.Text }); i++; }
				else if ((lower == 'e') && i + 1 < strSection.Length && (strSection[i + 1] == '+' || strSection[i + 1] == '-'))
				{
					// E+ or E- together with its run of zeros forms one token, such as "E+00". An
					// E without a sign matches no date letter, so it becomes a literal.
					int j = i + 2;
					while (j < strSection.Length && strSection[j] == '0') j++;
					tokens.Add(new Token { Kind = TokenKind.Exponent, Text = strSection.Substring(i, j - i) });
					i = j;
				}
				else if (lower == 'y' || lower == 'm' || lower == 'd' || lower == 'h' || lower == 's')
				{
					// A run of one letter in any case forms one lowercased token, so "YYYY" and
					// "yyyy" both give "yyyy". Whether "m" or "mm" means month or minute is
					// decided later by IsMinute.
					int j = i;
					while (j < strSection.Length && char.ToLowerInvariant(strSection[j]) == lower) j++;
					tokens.Add(new Token { Kind = TokenKind.Date, Text = strSection.Substring(i, j - i).ToLowerInvariant() });
					i = j;
				}
				else { tokens.Add(new Token { Kind = TokenKind.Literal, Text = c.ToString() }); i++; }
			}
			return tokens;
		}

		/// <summary>一つのセクションで値を文字列にします</summary>
		private static string Apply(string strSection, double d, string strText, ref Color color)
		{
			// One scan classifies the section before any text is produced: the last colour bracket
			// sets color, any date token makes it a date section, and any digit placeholder makes
			// it numeric.
			List<Token> tokens = Tokens(strSection);
			bool bDate = false, bDigits = false;
			foreach (Token t in tokens)
			{
				if (t.Kind == TokenKind.Color) color = s_colors[t.Text];
				if (t.Kind == TokenKind.Date) bDate = true;
				if (t.Kind == TokenKind.Digit) bDigits = true;
			}

			var sb = new StringBuilder();
			// The text path keeps only @ and literals, and the value replaces each @.
			if (strText != null)
			{
				foreach (Token t in tokens)
				{
					if (t.Kind == TokenKind.Text) sb.Append(strText);
					else if (t.Kind == TokenKind.Literal) sb.Append(t.Text);
				}
				return sb.ToString();
			}
			// Date tokens take priority over digits, so in "h:mm:ss.00" the zeros are fractions of
			// a second, not a number.
			if (bDate)
				return FormatDate(tokens, d);
			if (!bDigits)
			{
				// General, or a section of literals only.
				foreach (Token t in tokens)
				{
					if (t.Kind == TokenKind.General) sb.Append(General(d));
					else if (t.Kind == TokenKind.Literal) sb.Append(t.Text);
				}
				// A section with literals only, such as "\"-\"", shows just those literals. An
				// empty section, such as the third one in "0;;", has no tokens and shows the value
				// as General.
				return tokens.Count == 0 ? General(d) : sb.ToString();
			}
			return FormatNumber(tokens, d);
		}

		/// <summary>General：整数はそのまま、それ以外は 11 桁までの有効数字</summary>
		private static string General(double d)
		{
			// Whole numbers below 1e11 in magnitude print without a point, as in 12345678901.
			// Others use G10, so 0.1+0.2 shows 0.3 and 1e12 shows 1E+12.
			if (d == Math.Floor(d) && Math.Abs(d) < 1e11)
				return d.ToString("0", CultureInfo.InvariantCulture);
			return d.ToString("G10", CultureInfo.InvariantCulture);
		}

		/// <summary>数値の表示形式（0 # ? . , % E+00）。.NET のカスタム数値書式に置き換えて書式化します。</summary>
		private static string FormatNumber(List<Token> tokens, double d)
		{
			// The two notations agree on 0 # . , % and E+00, including the scaling commas; "?"
			// becomes "#", and literals are quoted.
			var format = new StringBuilder();
			// Colour, date, General, text and AM/PM tokens add nothing here. Example: "0.0%" on
			// 0.256 becomes the .NET format 0.0% and shows 25.6%.
			foreach (Token t in tokens)
			{
				switch (t.Kind)
				{
					case TokenKind.Digit: format.Append(t.Text == "?" ? "#" : t.Text); break;
					case TokenKind.Point: format.Append('.'); break;
					case TokenKind.Comma: format.Append(','); break;
					case TokenKind.Percent: format.Append('%'); break;
					case TokenKind.Exponent: format.Append(t.Text); break;
					// Quote characters are removed from literal text because a quote would end the
					// quoted run in the .NET format.
					case TokenKind.Literal: format.Append('"').Append(t.Text.Replace("\"", "")).Append('"'); break;
				}
			}
			// Invariant culture keeps the point and comma as written in the code, whatever the
			// user's locale.
			return d.ToString(format.ToString(), CultureInfo.InvariantCulture);
		}

		/// <summary>日付・時刻の表示形式（y m d h s AM/PM [h]）</summary>
		private static string FormatDate(List<Token> tokens, double d)
		{
			// Serials outside the range DateTime.FromOADate accepts print as eight # signs,
			// whatever the format.
			if (d < 0 || d > 2958465.99999999)
				return new string('#', 8);
			DateTime dt = DateTime.FromOADate(d);
			// Seconds are rounded unless a fraction of a second is shown.
			bool bFraction = false;
			for (int i = 0; i < tokens.Count - 1; i++)
				if (tokens[i].Kind == TokenKind.Point && tokens[i + 1].Kind == TokenKind.Digit) bFraction = true;
			// Rounding to the nearest whole second lets carries reach the minutes and hours:
			// 10:00:59.6 becomes 10:01:00. A fraction counts only when a point is directly
			// followed by a digit placeholder, as in "ss.00".
			if (!bFraction) dt = new DateTime((dt.Ticks + TimeSpan.TicksPerSecond / 2) / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond);
			// AM/PM anywhere in the section switches every h token to a 12-hour clock.
			bool bAmPm = tokens.Exists(t => t.Kind == TokenKind.AmPm);
			var sb = new StringBuilder();
			for (int i = 0; i < tokens.Count; i++)
			{
				Token t = tokens[i];
				switch (t.Kind)
				{
					case TokenKind.Date:
						sb.Append(DatePart(tokens, i, dt, d, bAmPm));
						break;
					case TokenKind.AmPm:
						// The markers are always uppercase English, whatever case the code used.
						sb.Append(dt.Hour < 12 ? "AM" : "PM");
						break;
					case TokenKind.Point:
						sb.Append('.');
						break;
					case TokenKind.Digit:
						// Fractions of a second: one digit per 0 after the point.
						int nDigits = 0;
						// Adjacent digit tokens are consumed together, then i steps back one so
						// the loop's increment lands on the next token. Example: with 456 ms and
						// ".00", two digits divide by 10 to give 45, printed "45". More than three
						// placeholders still print three digits.
						while (i < tokens.Count && tokens[i].Kind == TokenKind.Digit) { nDigits++; i++; }
						i--;
						sb.Append(((int)(dt.Millisecond / Math.Pow(10, 3 - Math.Min(3, nDigits)))).ToString(new string('0', Math.Min(3, nDigits)), CultureInfo.InvariantCulture));
						break;
					case TokenKind.Literal:
						sb.Append(t.Text);
						break;
					case TokenKind.Comma:
						sb.Append(',');
						break;
				}
			}
			return sb.ToString();
		}

		/// <summary>日付の字句一つ。m は直前が h か直後が s なら分です。</summary>
		private static string DatePart(List<Token> tokens, int i, DateTime dt, double d, bool bAmPm)
		{
			string str = tokens[i].Text;
			CultureInfo en = CultureInfo.InvariantCulture;
			switch (str)
			{
				// Elapsed units count the whole serial rather than the clock: 1.5 days under [h]
				// gives 36. The 1e-9 nudge stops floating error just below an integer from
				// flooring one short. Seconds round instead of flooring, and all three use d
				// rather than the rounded time.
				case "[h]": case "[hh]": return ((long)Math.Floor(d * 24 + 1e-9)).ToString(str == "[hh]" ? "00" : "0", en);
				case "[m]": case "[mm]": return ((long)Math.Floor(d * 1440 + 1e-9)).ToString(str == "[mm]" ? "00" : "0", en);
				case "[s]": case "[ss]": return ((long)Math.Round(d * 86400)).ToString(str == "[ss]" ? "00" : "0", en);
			}
			switch (str[0])
			{
				// One or two y give a two-digit year; three or more give four digits.
				case 'y': return str.Length <= 2 ? dt.ToString("yy", en) : dt.Year.ToString("0000", en);
				case 'd':
					if (str.Length == 1) return dt.Day.ToString(en);
					if (str.Length == 2) return dt.Day.ToString("00", en);
					// Three d give the abbreviated weekday name and four or more the full name,
					// both from the invariant culture.
					return str.Length == 3 ? dt.ToString("ddd", en) : dt.ToString("dddd", en);
				case 'h':
					// With AM/PM, hour 0 shows as 12 and hour 13 as 1; without it, hours run 0 to
					// 23.
					int nHour = bAmPm ? (dt.Hour % 12 == 0 ? 12 : dt.Hour % 12) : dt.Hour;
					return str.Length == 1 ? nHour.ToString(en) : nHour.ToString("00", en);
				case 's':
					return str.Length == 1 ? dt.Second.ToString(en) : dt.Second.ToString("00", en);
				case 'm':
					// "m" and "mm" are minutes when next to an hour or seconds token and months
					// otherwise. "mmm" and longer are always month names.
					if (str.Length <= 2 && IsMinute(tokens, i))
						return str.Length == 1 ? dt.Minute.ToString(en) : dt.Minute.ToString("00", en);
					if (str.Length == 1) return dt.Month.ToString(en);
					if (str.Length == 2) return dt.Month.ToString("00", en);
					return str.Length == 3 ? dt.ToString("MMM", en) : dt.ToString("MMMM", en);
			}
			return str;
		}

		/// <summary>
		/// Only the nearest date token on each side counts, and literals are skipped. An h or
		/// [h...] before, or an s or [s...] after, means minutes. "h:mm" and "mm:ss" give minutes,
		/// while "yyyy/m/d" gives a month because yyyy comes before it and d after.
		/// </summary>
		private static bool IsMinute(List<Token> tokens, int i)
		{
			for (int j = i - 1; j >= 0; j--)
			{
				if (tokens[j].Kind != TokenKind.Date) continue;
				if (tokens[j].Text[0] == 'h' || tokens[j].Text.StartsWith("[h", StringComparison.Ordinal)) return true;
				break;
			}
			for (int j = i + 1; j < tokens.Count; j++)
			{
				if (tokens[j].Kind != TokenKind.Date) continue;
				return tokens[j].Text[0] == 's' || tokens[j].Text.StartsWith("[s", StringComparison.Ordinal);
			}
			return false;
		}
	}
}
