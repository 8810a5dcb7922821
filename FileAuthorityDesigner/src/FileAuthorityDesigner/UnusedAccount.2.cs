/*
 * Finds accounts that appear in a saved permission inventory and meet the chosen conditions:
 * disabled, no logon within N days, located in an OU, or named in a checklist. It then removes
 * their explicit access rules per path and writes an Excel report. Analyze resolves each listed
 * name to a SID, reads its directory state and builds a Plan of Accounts and Items. The caller may
 * clear Account.Selected before Remove, which writes Item.Result and counts outcomes. Write then
 * renders the Plan, the chosen lists and the Result on two sheets.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Security.Principal;
using System.Text.RegularExpressions;
using Weldaria.Common.Object;
using SpreadsheetGear;

namespace FileAuthorityDesigner
{
	/// <summary>
	/// 不要アカウントのアクセス権一括削除機能
	/// 不要になったアカウント・グループを棚卸しアウトプットから抽出し、
	/// そのアカウントに関するアクセス権を一括削除する
	/// </summary>
	/// <remarks>
	/// 対象アカウントを「状態の条件(入力オプション)」または「チェックリスト」で決め、
	/// その対象が登場するアクセス権をアウトプットから抽出する。
	/// アクセス権削除はパスごとにAccessRule.SetAccessRuleToSecurityで実行する。
	/// </remarks>
	internal class UnusedAccount
	{
		// ディスプレイ名側のSIDがドメインSID以外(S-1-5-32-545等の既知グループ)を除外するために使用
		private static readonly Regex s_regexDomainSid =
			new Regex(@"^S-1-5-21-\d+-\d+-\d+-(\d+)$", RegexOptions.IgnoreCase);

		/// <summary>
		/// Domain SIDs whose last sub-authority is below this value, such as 500 or 512, are
		/// skipped in Analyze.
		/// </summary>
		const int RID_FIRST_USER = 1000;	// RID1000以上を一般ユーザー・グループとみなす
		/// <summary>
		/// Bit of userAccountControl tested in ReadDirectory; for example 514 &amp; 2 = 2 means
		/// disabled, while 512 &amp; 2 = 0 does not.
		/// </summary>
		const int UF_ACCOUNTDISABLE = 0x0002;

		// シートの行
		const int ROW_Title = 0;
		const int ROW_Output = 1;
		const int ROW_Note = 2;
		const int ROW_Warning = 3;
		const int ROW_Header = 4;

		// 設定画面の入力値
		//   Disabled : 無効になったアカウント
		//   NoLogon  : 指定日数ログインしていないアカウント(ログオン実績のない対象は登録日で判定)
		//   Days     : NoLogonの閾値日数
		//   OU       : 指定OUにあるアカウント
		//   Manual   : 状態を問わないアカウント(チェックリストで指定した名前)
		public class Conditions
		{
			/// <summary>
			/// By default Disabled and NoLogon are on with 180 days; an empty OU turns the OU test
			/// off.
			/// </summary>
			public bool Disabled = true;
			public bool NoLogon = true;
			public int Days = 180;
			public string OU = "";
			public List<string> Manual = new List<string>();
		}

		// アカウントが対象とみなされた理由
		[Flags]
		public enum Reason
		{
			/// <summary>
			/// Bits combine, so one account can carry several reasons; an account still at None
			/// after Analyze is dropped.
			/// </summary>
			None = 0,
			Disabled = 1,      // 無効
			NoLogon = 2,      // N日間ログオンしていない
			InOU = 4,      // 指定したOUに属している
			Manual = 8,      // チェックリストで指定した
		}

		// アウトプットに載っている対象アカウント
		public class Account
		{
			public string Name;        // アカウント名 ドメイン名\ユーザー名
			public string DisplayName = "";
			public string Sid = "";
			public string OU = "";
			public Reason Reasons;
			/// <summary>
			/// Set when the directory lookup fails or throws; LastLogonText blanks the logon column
			/// when it is non-empty.
			/// </summary>
			public string Note = "";
			public bool IsDisabled;
			public DateTime? LastLogon;
			public DateTime? Created;
			public int Rules;             // 対象ルール数
			public int Owners;            // 所有者で登場する数(削除しない)
			/// <summary>
			/// Starts true; IsRemovable ignores Items of accounts whose flag is cleared.
			/// </summary>
			public bool Selected = true;          // 削除対象として選択されたもの
		}

		// アウトプットの1行 = 1ルールまたは所有者
		public class Item
		{
			/// <summary>
			/// Several Items can share one Entry; Remove groups them by its FullPath.
			/// </summary>
			public AuthorityOutput.Entry Entry;
			public Account Account;
			/// <summary>
			/// Owner Items are listed for display and excluded by IsRemovable.
			/// </summary>
			public bool IsOwner;
			public bool Deny;
			public string Permission = "";
			public string Grant = "";
			public string Result = "";			// 書き出し結果：削除完了等
		}

		// 解析結果
		public class Plan
		{
			public AuthorityOutput Output;
			public Conditions Conditions;
			public List<Account> Accounts = new List<Account>();
			public List<Item> Items = new List<Item>();
			public List<string> NotFound = new List<string>();	 // チェックリストで指定したが見つからなかった名前

			/// <summary>
			/// Owner rows, deselected accounts and accounts without a SID are never removed.
			/// </summary>
			public bool IsRemovable(Item item)
			{
				return !item.IsOwner && item.Account.Selected && item.Account.Sid != "";
			}

			public List<Item> RemovableItems()
			{
				return Items.FindAll(IsRemovable);
			}

			public int SelectedAccounts
			{
				get { return Accounts.FindAll(a => a.Selected).Count; }
			}

			public int RemovableRules { get { return RemovableItems().Count; } }

			/// <summary>
			/// Counts distinct paths case-insensitively, which equals the number of security writes
			/// Remove makes; for example, three rules on two paths give 2.
			/// </summary>
			public int RemovablePaths
			{
				get
				{
					HashSet<string> hs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
					foreach (Item item in RemovableItems()) hs.Add(item.Entry.FullPath);
					return hs.Count;
				}
			}
		}

		// 削除結果
		public class Result
		{
			public int Removed;
			public int Errors;
			public bool IsTruncated;      // 書き出し上限でルール行を省略した
		}

		#region 解析

		/// <summary>
		/// First pass picks candidate accounts from the display-name list; second pass collects
		/// their non-inherited rules and owner entries from every entry.
		/// </summary>
		public static Plan Analyze(string strOutput, Conditions conditions)
		{
			Plan plan = new Plan();
			plan.Conditions = conditions;
			plan.Output = AuthorityOutput.Load(strOutput);

			// 自分自身は削除しない
			string strCurrentSID = WindowsIdentity.GetCurrent().User.Value;

			// Checklist names are trimmed, blanks dropped, and duplicates differing only by case
			// collapse into one.
			HashSet<string> manual = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (string strM in conditions.Manual)
				if (strM.Trim() != "") manual.Add(strM.Trim());
			// Records the form that matched (full or short) so unmatched checklist names can go to
			// NotFound.
			HashSet<String> matchedManual = new HashSet<String>(StringComparer.OrdinalIgnoreCase); // チェックリストに合致したアカウント名
			// With Days = 180, any logon (or creation) date earlier than now minus 180 days
			// qualifies.
			DateTime dtLimit = DateTime.Now.AddDays(-conditions.Days);

			// アウトプットの表示名一覧から、候補アカウント(一般ユーザー/グループ)を確定する
			Dictionary<string, Account> dicAccount = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, string> pair in plan.Output.DisplayNames)
			{
				string strName = pair.Key;
				string strShort = strName.Substring(strName.LastIndexOf('\\') + 1);

				// チェックリストの指定は、ドメイン名付きの名前またはユーザー名で照合する
				bool bByManual = manual.Contains(strName) || manual.Contains(strShort);
				if (bByManual) matchedManual.Add(manual.Contains(strName) ? strName : strShort);

				// The Manual reason is set before SID resolution, but the account is still dropped
				// if resolution fails below.
				Account account = new Account() { Name = strName, DisplayName = pair.Value };
				if (bByManual) account.Reasons |= Reason.Manual;

				// 名前からSIDを求める(解決できないアカウントはここで自然に除外される)
				SecurityIdentifier objSID = null;
				// Translate throws for names that cannot be mapped; the catch leaves objSID null.
				try { objSID = (SecurityIdentifier)new NTAccount(strName).Translate(typeof(SecurityIdentifier)); }
				catch (Exception) { /* SIDに解決できないアカウントなら対象外 */ }
				if (objSID == null) continue;

				// ドメインSIDの一般ユーザー/グループのみ対象とする、既知グループ等は除外
				Match m = s_regexDomainSid.Match(objSID.Value);
				// For example S-1-5-21-1-2-3-1105 is kept (1105 ≥ 1000), while S-1-5-32-544 fails
				// the pattern and is skipped.
				if (!m.Success || int.Parse(m.Groups[1].Value) < RID_FIRST_USER) continue;
				// The account running the tool is excluded so it cannot strip its own access.
				if (objSID.Value == strCurrentSID) continue;

				account.Sid = objSID.Value;

				// ADから状態を読む(ユーザーとして読めた場合のみ状態の条件で分類する)
				if (ReadDirectory(account))
				{
					// 分類できたアカウント
					if (conditions.Disabled && account.IsDisabled) account.Reasons |= Reason.Disabled;
					// Creation date stands in when no logon timestamp exists; if both are missing,
					// NoLogon cannot apply.
					DateTime? dtLogon = account.LastLogon ?? account.Created;
					if (conditions.NoLogon && dtLogon.HasValue && dtLogon.Value < dtLimit)
						account.Reasons |= Reason.NoLogon;
					if (conditions.OU != "" && IsInOU(account.OU, conditions.OU))
						account.Reasons |= Reason.InOU;
				}
				// 理由のあるアカウントのみ対象とする
				if (account.Reasons != Reason.None)
				{
					// The dictionary lets the second pass match authority and owner names
					// case-insensitively.
					plan.Accounts.Add(account);
					dicAccount.Add(account.Name, account);
				}
			}

			// チェックリストで指定したが、アウトプットで照合できなかった名前を記録する
			foreach (string strM in manual)
				if (!matchedManual.Contains(strM)) plan.NotFound.Add(strM);

			// 対象アカウントが登場するルールと所有者をアウトプットから抽出する
			foreach (AuthorityOutput.Entry entry in plan.Output.Entries)
			{
				// Authorities are keyed by account name and valued by permission text, which gives
				// the grant type and deny flag.
				foreach (KeyValuePair<string, string> pair in entry.Authorities)
				{
					Account account;
					if (!dicAccount.TryGetValue(pair.Key, out account)) continue;

					AuthorityText.Grant eGrant = AuthorityText.GetGrant(pair.Value);
					// Inherited grants are defined on a parent, so they produce no Item and are
					// not counted in Rules.
					if (eGrant == AuthorityText.Grant.Inherited) continue; // 継承されたアクセス権は削除できない

					plan.Items.Add(new Item()
					{
						Entry = entry,
						Account = account,
						Permission = pair.Value,
						Grant = AuthorityText.GrantText(eGrant),
						Deny = AuthorityText.HasDeny(pair.Value),
					});
					// Rules counts this account's Items across all entries.
					account.Rules++;
				}

				// オーナー権限に対象アカウントが登場する場合は表示のみ
				if (entry.Owner != "")
				{
					Account account;
					// Owner matches become Items only for display and are tallied separately in
					// Owners.
					if (dicAccount.TryGetValue(entry.Owner, out account))
					{
						plan.Items.Add(new Item() { Entry = entry, Account = account, IsOwner = true });
						account.Owners++;
					}
				}
			}

			return plan;
		}

		// ADからアカウントの状態を読む
		// ユーザーとして読めた場合にtrueを返す
		private static bool ReadDirectory(Account account)
		{
			// Binding through the "<SID=...>" form finds the object without knowing its DN, and
			// base scope reads only that object.
			try
			{
				string[] properties = new string[]
				{
					"objectClass",				// computerを除外、userのみ分類する
					"userAccountControl",		// 無効アカウント
					"lastLogonTimestamp",        // 最終ログオン
					"whenCreated",				// 登録日
					"distinguishedName",
				};
				using (DirectoryEntry entry = new DirectoryEntry("LDAP://<SID=" + account.Sid + ">"))
				using (DirectorySearcher searcher = new DirectorySearcher(entry, "(objectClass=*)", properties, SearchScope.Base))
				{
					SearchResult result = searcher.FindOne();
					if (result == null)
					{
						account.Note = Msg(10318);  // ADで見つからない
						return false;
					}

					// In AD, computer objects also list "user" in objectClass, so the computer
					// check returns false before bUser can matter.
					bool bUser = false;
					foreach (object value in result.Properties["objectClass"])
					{
						string strClass = value.ToString();
						if (strClass == "computer") return false;    // コンピューター除外
						if (strClass == "user") bUser = true;
					}

					// 無効アカウントのビットが立っていれば無効
					if (result.Properties["userAccountControl"].Count > 0)
						account.IsDisabled = (Convert.ToInt32(result.Properties["userAccountControl"][0]) & UF_ACCOUNTDISABLE) != 0;
					// 最終ログオン：記録がなければ設定しない
					if (result.Properties["lastLogonTimestamp"].Count > 0)
					{
						// lastLogonTimestamp is a FILETIME in 100-ns ticks; 0 means no logon, and
						// FromFileTime converts it to local time.
						long lngLogon = Convert.ToInt64(result.Properties["lastLogonTimestamp"][0]);
						if (lngLogon > 0) account.LastLogon = DateTime.FromFileTime(lngLogon);
					}
					// 登録日
					if (result.Properties["whenCreated"].Count > 0)
						account.Created = ((DateTime)result.Properties["whenCreated"][0]).ToLocalTime();
					// OU：DNから先頭の要素を除いたもの
					if (result.Properties["distinguishedName"].Count > 0)
					{
						// For example "CN=user1,OU=Sales,DC=ex,DC=local" gives OU
						// "OU=Sales,DC=ex,DC=local".
						string strDN = result.Properties["distinguishedName"][0].ToString();
						int n = IndexOfParent(strDN);
						account.OU = n >= 0 ? strDN.Substring(n + 1) : "";
					}

					// Groups still get OU and Created filled, but returning false keeps them out
					// of the state conditions.
					return bUser;
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and treated as not found; a checklist match still keeps the
				// account.
				TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("UnusedAccount.ReadDirectory; " + account.Name, ex);
				account.Note = Msg(10318);  // ADで見つからない
				return false;
			}
		}

		// DNのエスケープを読み飛ばし、最初の区切り[,]の位置を返す
		private static int IndexOfParent(string strDN)
		{
			// In "CN=Doe\, J,OU=X" the escaped comma is skipped and the index of the comma before
			// "OU" is returned.
			for (int i = 0; i < strDN.Length; i++)
			{
				if (strDN[i] == '\\') i++;              // エスケープを読み飛ばす
				else if (strDN[i] == ',') return i;
			}
			// No unescaped comma means no parent, so the caller stores an empty OU.
			return -1;
		}

		// DN／OUの一致判定
		// OU指定が「=」を含む場合は、アカウント所属OUと一致するか末尾が一致するもの
		// 含まない場合は、アカウント所属OUのいずれかのOU名と一致するもの
		public static bool IsInOU(string strAccountOU, string strOU)
		{
			// "OU=Sales,DC=ex,DC=local" matches that OU or any OU nested under it through
			// EndsWith; a bare "Sales" matches any OU=Sales level, because both sides are wrapped
			// in commas.
			strOU = strOU.Trim();
			if (strAccountOU == "" || strOU == "") return false;
			if (strOU.Contains("="))
				return strAccountOU.Equals(strOU, StringComparison.OrdinalIgnoreCase)
					|| strAccountOU.EndsWith("," + strOU, StringComparison.OrdinalIgnoreCase);
			// ",OU=" で DNのいずれかのOU名に一致させる
			return ("," + strAccountOU + ",").IndexOf(",OU=" + strOU + ",", StringComparison.OrdinalIgnoreCase) >= 0;
		}

		/// <summary>
		/// Reasons are listed in fixed flag order, joined by a message-defined separator.
		/// </summary>
		public static string ReasonText(Account account)
		{
			List<string> aList = new List<string>();
			if ((account.Reasons & Reason.Disabled) != 0) aList.Add(Msg(10319));     // 無効になったアカウント
			if ((account.Reasons & Reason.NoLogon) != 0) aList.Add(Msg(10320));      // 指定日数ログインしていない
			if ((account.Reasons & Reason.InOU) != 0) aList.Add(Msg(10321));         // 指定したOU
			if ((account.Reasons & Reason.Manual) != 0) aList.Add(Msg(10322));       // チェックリストの指定
			return String.Join(Msg(10323), aList.ToArray());
		}

		public static string LastLogonText(Account account)
		{
			// With no timestamp, the "no record" text shows only when the SID resolved and no
			// lookup note exists; otherwise the cell is blank.
			if (account.LastLogon == null) return account.Sid != "" && account.Note == "" ? Msg(10324) : "";    // 記録なし
			return account.LastLogon.Value.ToString("yyyy/MM/dd");
		}

		#endregion

		#region 削除

		// パスごとに対象アカウントのルールをまとめて削除する
		public static Result Remove(Plan plan)
		{
			// Items are grouped by path, and aPaths keeps the first-seen order so paths are
			// processed in report order.
			Result result = new Result();
			Dictionary<string, List<Item>> dic = new Dictionary<string, List<Item>>(StringComparer.OrdinalIgnoreCase);
			List<string> aPaths = new List<string>();
			foreach (Item item in plan.RemovableItems())
			{
				List<Item> aItems;
				if (!dic.TryGetValue(item.Entry.FullPath, out aItems))
				{
					aItems = new List<Item>();
					dic.Add(item.Entry.FullPath, aItems);
					aPaths.Add(item.Entry.FullPath);
				}
				aItems.Add(item);
			}

			foreach (string strPath in aPaths)
			{
				List<Item> aItems = dic[strPath];
				// All Items in a group share one path, so the first one's directory flag stands
				// for all.
				bool bIsDirectory = aItems[0].Entry.IsDirectory;
				try
				{
					// Rules for every target SID on the path are removed first and then written in
					// one call, so each path is written once.
					AccessRule objRule = new AccessRule(TorvoLio_File.GetFullPathFix(strPath, bIsDirectory), bIsDirectory);
					foreach (Item item in aItems) objRule.RemoveAllRulesOf(new SecurityIdentifier(item.Account.Sid));
					objRule.SetAccessRuleToSecurity();
					// Counts are per Item, not per path, so Removed plus Errors equals
					// RemovableRules.
					foreach (Item item in aItems)
					{
						item.Result = Msg(10214);     // 削除完了
						result.Removed++;
					}
				}
				catch (Exception ex)
				{
					// A failure marks every Item of that path with the exception message, and the
					// other paths are still processed.
					TorvoLio_TextLog.Static_Log_Logging_Text_AppPath_ErrorShort("UnusedAccount.Remove; " + strPath, ex);
					foreach (Item item in aItems)
					{
						item.Result = Msg(10215) + ex.Message;      // 削除失敗：
						result.Errors++;
					}
				}
			}
			return result;
		}

		#endregion

		#region 書き出し

		/// <summary>
		/// The lists are passed apart from the Plan so the caller picks which rows to write; result
		/// must not be null since IsTruncated is set here. IsRemove only selects the mode text.
		/// </summary>
		public static void Write(Plan plan, List<Account> accounts, List<Item> items, Boolean IsRemove, Result result, string strReport)
		{
			IWorkbook workbook = Factory.GetWorkbook();
			IWorksheet wsAccounts = workbook.Worksheets[0];
			wsAccounts.Name = Msg(10325);  // アカウント
			IWorksheet wsItems = workbook.Worksheets.Add();
			wsItems.Name = Msg(10326);     // アクセス権

			string strConditions = ConditionsText(plan.Conditions);
			string strOutput = Msg(10176) + plan.Output.FilePath + Msg(10197) + plan.Output.Root + Msg(10198) + plan.Output.OutputDate;   // アウトプットの情報
			string strMode = Msg(10327) + " " + Msg(IsRemove ? 10328 : 10205);         // 実行モード

			// アカウントシート
			string[] aAccountHeader = { "No", Msg(10329), Msg(10330), Msg(10331), Msg(10332), Msg(10333), Msg(10334), "OU", Msg(10132), Msg(10133), "SID", Msg(10335) };
			// Column order must follow aAccountHeader, and the widths passed below must have at
			// least as many entries.
			object[,] aAccountValues = new object[accounts.Count, aAccountHeader.Length];
			for (int i = 0; i < accounts.Count; i++)
			{
				Account account = accounts[i];
				aAccountValues[i, 0] = i + 1;
				aAccountValues[i, 1] = account.Selected ? "○" : "";
				aAccountValues[i, 2] = account.Name;
				aAccountValues[i, 3] = account.DisplayName;
				aAccountValues[i, 4] = ReasonText(account);
				aAccountValues[i, 5] = LastLogonText(account);
				aAccountValues[i, 6] = account.Created.HasValue ? account.Created.Value.ToString("yyyy/MM/dd") : "";
				aAccountValues[i, 7] = account.OU;
				aAccountValues[i, 8] = account.Rules;
				aAccountValues[i, 9] = account.Owners;
				aAccountValues[i, 10] = account.Sid;
				aAccountValues[i, 11] = account.Note;
			}
			WriteSheet(wsAccounts, Msg(10336), strOutput, strConditions, aAccountHeader, aAccountValues, new int[] { 7, 9, 28, 20, 30, 14, 12, 40, 8, 8, 48, 30 });

			// 見つからなかったアカウントをA4に記録する
			if (plan.NotFound.Count > 0)
			{
				// Row index 3 (A4) is left free by WriteSheet for warnings, between the info rows
				// and the header.
				wsAccounts.Cells[3, 0].Value = Msg(10337) + String.Join(", ", plan.NotFound.ToArray());
				wsAccounts.Cells[3, 0].Font.Color = System.Drawing.Color.Red;
			}

			// アクセス権シート
			string[] aItemHeader = { "No", Msg(10098), Msg(10099), Msg(10142), Msg(10330), Msg(10100), Msg(10101), Msg(10102), Msg(10207) };
			int nMaxRow = Convert.ToInt32(1000000);
			// Data starts after the five header rows, so at most 1000000 - 5 = 999995 items are
			// written.
			int nCount = Math.Min(items.Count, nMaxRow - 4 - 1);
			result.IsTruncated = items.Count > nCount;

			object[,] aItemValues = new object[nCount, aItemHeader.Length];
			for (int i = 0; i < nCount; i++)
			{
				Item item = items[i];
				aItemValues[i, 0] = i + 1;
				aItemValues[i, 1] = item.Entry.FullPath;
				aItemValues[i, 2] = Msg(item.Entry.IsDirectory ? 10104 : 10105);     // フォルダー/ファイル
				aItemValues[i, 3] = Msg(item.IsOwner ? 10133 : 10132);                 // オーナー権限/アクセス権
				aItemValues[i, 4] = item.Account.Name;
				aItemValues[i, 5] = item.Permission;
				aItemValues[i, 6] = item.Grant;
				aItemValues[i, 7] = item.Deny ? "○" : "";
				aItemValues[i, 8] = item.Result;
			}
			// The items sheet shows the run mode in its third row, where the accounts sheet shows
			// the conditions.
			WriteSheet(wsItems, Msg(10338), strOutput, strMode, aItemHeader, aItemValues, new int[] { 7, 60, 10, 10, 28, 14, 16, 7, 30 });

			// 注意事項をA4に記録する
			List<string> aNotes = new List<string>();
			if (nCount == 0) aNotes.Add(Msg(10339));     // 対象となるアクセス権はありませんでした。
			if (result.Errors > 0) aNotes.Add(Msg(10209) + result.Errors);                     // 失敗した削除の数
			if (result.IsTruncated) aNotes.Add(Msg(10093) + nMaxRow);                     // 行数の上限
			if (aNotes.Count > 0)
			{
				wsItems.Cells[3, 0].Value = String.Join(" ", aNotes.ToArray());
				wsItems.Cells[3, 0].Font.Color = System.Drawing.Color.Red;
			}

			// Makes the accounts sheet the active one when the file is opened.
			wsAccounts.Select();
			string strDirectory = Path.GetDirectoryName(Path.GetFullPath(strReport));
			// SaveAs needs an existing folder, so a missing one is created first.
			if (!Directory.Exists(strDirectory)) Directory.CreateDirectory(strDirectory);
			workbook.SaveAs(strReport, FileFormat.OpenXMLWorkbook);
		}

		/// <summary>
		/// Layout: title in row 0, output info in row 1, note in row 2, row 3 for warnings, headers
		/// in row 4, data from row 5.
		/// </summary>
		private static void WriteSheet(IWorksheet ws, string strTitle, string strOutput, string strNote, string[] headers, object[,] values, int[] widths)
		{
			ws.Cells[0, 0].Value = strTitle;
			ws.Cells[0, 0].Font.Bold = true;
			ws.Cells[1, 0].Value = strOutput;
			ws.Cells[2, 0].Value = strNote;

			for (int c = 0; c < headers.Length; c++)
			{
				IRange cell = ws.Cells[4, c];
				cell.Value = headers[c];
				cell.Font.Bold = true;
				cell.Font.Color = System.Drawing.Color.White;
				cell.Interior.Color = AuthorityOutput.HeaderBack;
				cell.HorizontalAlignment = HAlign.Center;
				ws.Cells[0, c].ColumnWidth = widths[c];
			}

			// 値は分割して代入する(行数が多い時のメモリ消費を抑えるため)
			int nRows = values.GetLength(0);
			// For example 12000 rows are copied in chunks of 5000, 5000 and 2000, landing on rows
			// 5–5004, 5005–10004 and 10005–12004.
			for (int r = 0; r < nRows; r += 5000)
			{
				int rEnd = Math.Min(nRows, r + 5000);
				object[,] part = new object[rEnd - r, headers.Length];
				for (int i = r; i < rEnd; i++)
					for (int c = 0; c < headers.Length; c++)
						part[i - r, c] = values[i, c];
				// Both corners are inclusive, so 4 + rEnd is the last row of the chunk.
				IRange rg = ws.Cells[5 + r, 0, 4 + rEnd, headers.Length - 1];
				rg.NumberFormat = "@";          // 文字列。日付・SIDが勝手に変換されないように
				rg.Value = part;
			}

			// Math.Max keeps the filter range one row below the header even when there is no data.
			ws.Cells[4, 0, 4 + Math.Max(nRows, 1), headers.Length - 1].AutoFilter();
			// Freezes the title, info, warning and header rows together.
			ws.WindowInfo.SplitRows = 5;
			ws.WindowInfo.FreezePanes = true;
		}

		/// <summary>
		/// Lists only the active conditions, prefixed by a label and joined with the same separator
		/// as ReasonText.
		/// </summary>
		public static string ConditionsText(Conditions conditions)
		{
			List<string> aList = new List<string>();
			if (conditions.Disabled) aList.Add(Msg(10319));     // 無効になったアカウント
			if (conditions.NoLogon) aList.Add(String.Format(Msg(10340), conditions.Days));  // {0}日間ログオンなし
			if (conditions.OU != "") aList.Add("OU: " + conditions.OU);
			if (conditions.Manual.Count > 0) aList.Add(Msg(10322) + ": " + String.Join(", ", conditions.Manual.ToArray()));           // チェックリストの指定
			return Msg(10341) + String.Join(Msg(10323), aList.ToArray());       // 条件:
		}

		/// <summary>
		/// Every user-visible text comes through this message ID lookup.
		/// </summary>
		private static string Msg(int nMessageID)
		{
			return TorvoLio_MessageManager.Message(nMessageID);
		}

		#endregion
	}
}
