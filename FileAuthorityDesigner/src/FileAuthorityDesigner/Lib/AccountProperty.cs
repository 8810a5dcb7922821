/*
 * Wraps one account, taken from one of three sources, behind a single set of read-only properties
 * used for display, sorting and permission lookups. A caller chooses the source with SetWellKnown,
 * SetAD (a directory search result) or SetNT (a local-machine directory entry). Each property then
 * switches on the stored DataType and throws when no setter has run. Member and group-membership
 * lists are fetched on first request and cached until the next SetAD or SetNT. Directory members
 * whose CN is still a SID are resolved again through AccountDirectory, and users also get the
 * Domain Users group appended to their groups.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Drawing;
using System.Security.Principal;
using WinNT;

namespace FileAuthorityDesigner.Lib
{
    /// <summary>
    /// アカウントの各種プロパティ値
    /// </summary>
    internal class AccountProperty : IDisposable
    {
        //ローカル or ドメイン
		internal enum DataType{ WellKnown, AD, NT, None };
		/// <summary>
		/// Stays None until a Set method runs. Every switch-based member throws NoData in that
		/// state, so a setter must be called first.
		/// </summary>
		DataType m_DataType = DataType.None;

		/// <summary>
		/// Source data for AD accounts; it is only read when m_DataType is AD.
		/// </summary>
		private SearchResult m_searchResult;
		/// <summary>
		/// Source for NT accounts. This object owns it once it is passed to SetNT, because Dispose
		/// disposes it.
		/// </summary>
		private DirectoryEntry m_directoryEntry;
		/// <summary>
		/// Domain or computer name given to SetNT. It becomes the NT Prefix and is passed as the
		/// server name to the local group API calls.
		/// </summary>
		private string m_prefix;

		/// <summary>
		/// Caches for GetMembers and GetMemberOfs. Null means not fetched yet, so a fetch that
		/// returns null is tried again on the next call.
		/// </summary>
		private ArrayList m_members;		//[Property] 所属メンバー
		private ArrayList m_memberOfs;		//[Property] 所属するグループ

		/// <summary>
		/// Parsed name for WellKnown and AD accounts; NT accounts take their name from
		/// m_directoryEntry instead.
		/// </summary>
		private AccountName m_name;

		private const int MESSAGE_0000001007_Error_CannotADSearch = 1007;
		/// <summary>
		/// Shared by all instances through GetDomainUsersDN; it is filled on first use and never
		/// reset.
		/// </summary>
		private static string s_domainUsersDN;

        /// <summary>
        /// Disposable
        /// </summary>
        public void Dispose()
		{
			if (m_directoryEntry != null) { m_directoryEntry.Dispose(); }
		}

		#region Public メソッド
		/// <summary>
		/// WellKnownの情報をセット。
		/// </summary>
		/// <param name="prefix">[IN] 接頭辞</param>
		/// <param name="samAccountName">[IN] SAMﾕｰｻﾞｰ名</param>
		public void SetWellKnown(string prefix, string samAccountName)
		{
			SetWellKnown(AccountName.FromParts(prefix, samAccountName));
		}
		public void SetWellKnown(AccountName name)
		{
			m_DataType = DataType.WellKnown;
			m_name = name;
		}
		/// <summary>
		/// ADの情報をセット。
		/// </summary>
		/// <param name="searchResult"></param>
		public void SetAD(SearchResult searchResult)
		{
			m_DataType = DataType.AD;

			if (null == searchResult)
			{
				throw new Exception("TorvoLio_NTAccountProperty.SetAD; Null was specified to 'SearchResult'.");
			}
			m_searchResult = searchResult;
			// The name parts are parsed once here, so LongNameFixed, SamAccountName and Prefix do
			// not read the search result again.
			m_name = AccountName.FromSearchResult(searchResult);

			// Clears lists cached for a previous account so they are fetched again for this one.
			m_members = null;
			m_memberOfs = null;
        }
        /// <summary>
        /// NTAccountの情報をセット。
        /// </summary>
        /// <param name="directoryEntry"></param>
        /// <param name="prefix"></param>
        public void SetNT(DirectoryEntry directoryEntry, string prefix)
		{
			m_DataType = DataType.NT;

			if (null == directoryEntry)
			{
				throw new Exception("TorvoLio_NTAccountProperty.SetNT; Null was specified to 'DirectoryEntry'.");
			}

			// Rejects an entry whose native object cannot be bound, such as one already disposed,
			// before it is stored.
			if (IsSuccessGetNativeObject(directoryEntry) == false)
			{
				throw new Exception("TorvoLio_NTAccountProperty.SetNT; No object to 'DirectoryEntry'.");
			}
			m_directoryEntry = directoryEntry;
			m_prefix = prefix;

			m_members = null;
			m_memberOfs = null;
		}

		/// <summary>
		/// NativeObjectが取得できるかどうか
		/// （Dispose後にNativeObjectを呼ぶとCOMExceptionになる）
		/// </summary>
		private static bool IsSuccessGetNativeObject(DirectoryEntry directoryEntry)
		{
			bool isSuccess = false;
			try
			{
				// Reading NativeObject forces the bind; any exception means the entry is unusable
				// and the method returns false.
				object nativeObject = WinNTProvider.NativeObject(directoryEntry);
				isSuccess = true;
			}
			catch
			{
			}

			return isSuccess;
		}

		/// <summary>
		/// データなし例外
		/// </summary>
		/// <returns>例外</returns>
		private static Exception NoData()
		{
			return new Exception("TorvoLio_NTAccountProperty; Data has not been set, but the function was trying to get information.");
		}

		/// <summary>
		/// Prefix＋"\"＋SAMﾕｰｻﾞｰ名
		/// </summary>
		public string LongNameFixed
		{
			get
			{
				switch (m_DataType)
				{
					case DataType.WellKnown:
					case DataType.AD: return m_name.LongNameFixed;
					// NT names are built from their parts, e.g. prefix PC01 and entry name Admin
					// give PC01\Admin.
					case DataType.NT: return Prefix + "\\" + SamAccountName;
					default: throw NoData();
				}
			}
		}
		/// <summary>
		/// SAMﾕｰｻﾞｰ名
		/// </summary>
		public string SamAccountName
		{
			get
			{
				switch (m_DataType)
				{
					case DataType.WellKnown:
					case DataType.AD: return m_name.SamAccountName;
					case DataType.NT: return (m_directoryEntry == null ? "" : WinNTProvider.Name(m_directoryEntry));
					default: throw NoData();
				}
			}
		}
		/// <summary>
		/// 名前(各要素の名前)
		/// </summary>
		public string FullName
		{
			get
			{
				string v = "";
				switch (m_DataType)
				{
					case DataType.AD:
						if (m_searchResult != null)
						{
							if (m_searchResult.Properties["name"]?.Count > 0)
							{
								// Only the first value of the name attribute is used; a value that
								// is not a string gives null through the as cast.
								v = m_searchResult.Properties["name"][0] as string;
							}
						}
						break;
					case DataType.NT:
						if (m_directoryEntry != null)
						{
							if (m_directoryEntry.Properties["FullName"].Count > 0)
							{
								// Reads the local account's FullName attribute; the result stays
								// an empty string when the attribute is absent.
								v = m_directoryEntry.Properties["FullName"].Value.ToString();
							}
						}
						break;
					case DataType.WellKnown: break;//何もしない
					default: throw NoData();
				}

				return v;
			}
		}
		/// <summary>
		/// 説明(各要素の名前)
		/// </summary>
		public string Description
		{
			get
			{
				string v = "";
				switch (m_DataType)
				{
					case DataType.AD:
						if (m_searchResult != null)
						{
							if (m_searchResult.Properties["Description"]?.Count > 0)
							{
								v = m_searchResult.Properties["Description"][0] as string;
							}
						}
						break;
					case DataType.NT:
						if (m_directoryEntry != null)
						{
							if (m_directoryEntry.Properties["Description"].Count > 0)
							{
								v = m_directoryEntry.Properties["Description"].Value.ToString();
							}
						}
						break;
					case DataType.WellKnown: break;//何もしない
					default: throw NoData();
					}

				return v;
			}
		}

		/// <summary>
		/// グループ名またはユーザ名
		/// </summary>
		public string GroupOrUserName
		{
			get
			{
				string v = "";
				switch (m_DataType)
				{
					case DataType.WellKnown:
						// WellKnown accounts use the enum name of their AccountName type, which
						// IsUser and IsGroup then compare as text.
						v = m_name.Type.ToString();
						break;
					case DataType.AD:
						if (m_searchResult != null)
						{
							v = m_name.GroupOrUserNameForAD;
						}
						break;
					case DataType.NT:
						// For a local entry the schema class name, such as User or Group, feeds
						// IsUser and IsGroup.
						if (m_directoryEntry != null) { v = m_directoryEntry.SchemaClassName; }
						break;
					default: throw NoData();
				}

				return v;
			}
		}
		/// <summary>
		/// IsUser needs an exact match on User, while IsGroup accepts any name starting with Group,
		/// so every group variant counts as a group.
		/// </summary>
		public bool IsUser { get { return (GroupOrUserName == "User"); } }
		public bool IsGroup { get { return GroupOrUserName.StartsWith("Group"); } }

		/// <summary>
		/// 色
		/// </summary>
		public Color ColorGroupOrUser
		{
			get
			{
				if (IsUser) { return Color.SteelBlue; }
				else if (IsGroup) { return Color.Aqua; }
				else { return Color.Empty; }
			}
		}
		/// <summary>
		/// 並び順
		/// </summary>
		public int GroupUserSortOrder
		{
			get
			{
				// Groups sort first (1), users second (2) and anything else last (3).
				if (IsUser) { return (2); }
				else if (IsGroup) { return (1); }
				else { return (3); }
			}
		}

		/// <summary>
		/// ドメイン名 or コンピュータ名
		/// </summary>
		public string Prefix
		{
			get
			{
				switch (m_DataType)
				{
					case DataType.WellKnown:
					case DataType.AD: return m_name.Prefix;
					case DataType.NT: return m_prefix;
					default: throw NoData();
				}
			}
		}

		/// <summary>
		/// 識別子(using System.Security.Principal;)
		/// https://msdn.microsoft.com/ja-jp/library/system.security.principal.wellknownsidtype(v=vs.110).aspx
		/// </summary>
		public IdentityReference IdentityReference
		{
			get
			{
				IdentityReference identityReference = null;
				switch (m_DataType)
				{
					case DataType.WellKnown:
						identityReference = m_name.GetWellKnownSid();
						break;
					case DataType.AD:
						if (m_searchResult != null)
						{
							if (m_searchResult.Properties["objectsid"]?.Count > 0)
							{
								// objectsid holds the binary SID, which is converted to an
								// IdentityReference; the result is null when the attribute is
								// missing.
								identityReference = AccountName.GetIdentityReference(m_searchResult.Properties["objectsid"][0]);
							}
						}
						break;
					case DataType.NT:
						if (m_directoryEntry != null)
						{
							if (m_directoryEntry.Properties["objectSid"].Count > 0)
							{
								identityReference = AccountName.GetIdentityReference(m_directoryEntry.Properties["objectSid"][0]);
							}
						}
						break;
					default: throw NoData();
				}

				return (identityReference);
			}
		}

		/// <summary>
		/// オブジェクトのパス
		/// </summary>
		public string Path
		{
			get
			{
				switch (m_DataType)
				{
					case DataType.WellKnown: return "";
					case DataType.AD: return (m_searchResult == null ? "" : m_searchResult.Path);
					case DataType.NT: return m_directoryEntry.Path;
					default: throw NoData();
				}
			}
		}

		/// <summary>
		/// 所属メンバー
		/// </summary>
		/// <returns>所属メンバー</returns>
		public ArrayList GetMembers()
		{
			// The NT path returns null when the group has no members or the call fails, so that
			// case is not cached and is queried again.
			if (m_members != null) { return m_members; }

			switch (m_DataType)
			{
				case DataType.AD: if (m_searchResult != null) { m_members = GetADMembers("member",m_searchResult); } break;
				// For NT, m_prefix is passed as the server name and the account's SAM name as the
				// group name.
				case DataType.NT: if (m_directoryEntry != null) { m_members = NetServers.GetLocalGroupMembers(m_prefix, SamAccountName); } break;
				case DataType.WellKnown: break;//何もしない
				default: throw NoData();
			}

			return (m_members);
		}

		/// <summary>
		/// 所属するグループ
		/// </summary>
		/// <returns>所属するグループ</returns>
		public ArrayList GetMemberOfs()
		{
			if (m_memberOfs != null) { return m_memberOfs; }

			switch (m_DataType)
			{
				case DataType.AD: if (m_searchResult != null) { m_memberOfs = GetADMembers("memberof",m_searchResult); } break;
				// For NT, each group comes back as a prefix\group string.
				case DataType.NT: if (m_directoryEntry != null) { m_memberOfs = NetServers.GetUserLocalGroups(m_prefix,SamAccountName); } break;
				case DataType.WellKnown: break;//何もしない
				default: throw NoData();
			}

			return (m_memberOfs);
		}
		#endregion

		#region GetADMembers メソッド
		/// <summary>
		///	CN=文字列を取り出す関数
		/// </summary>
		private static string ExtractCN(string dn)
		{
			// Splits the distinguished name on commas and each part on '=', then returns the text
			// after the first CN=, e.g. CN=Sales,OU=Groups,DC=corp gives Sales; returns null when
			// there is no CN part.
			string[] List = dn.Split(',');
			foreach (string value in List)
			{
				string[] divide = value.Split('=');
				string item = divide[0].Trim().ToUpper();
				string v = divide[1].Trim();
				if (item == "CN")
				{
					return v;
				}
			}
			return (null);
		}

		/// <summary>
		/// ADのプロパティ（member / memberof）の値を取得する。
		/// CNがSIDのままの場合は、アカウント名に変換して検索し直す。
		/// </summary>
		private ArrayList GetADMembers(string strPropertyName, SearchResult searchResult)
		{
			//ADsPath（もしくはdistinguished name (DN)): https://msdn.microsoft.com/ja-jp/library/windows/desktop/ms675449(v=vs.85).aspx
			ArrayList array = new ArrayList();
			if (searchResult.Properties[strPropertyName]?.Count > 0)
			{
				for (int nC = 0; nC < searchResult.Properties[strPropertyName].Count; nC++)
				{
					// Each value is a distinguished name string from the member or memberof
					// attribute.
					string strPath = (string)searchResult.Properties[strPropertyName][nC];
					string v = ExtractCN(strPath);

					#region CNがSIDのままの場合は、アカウント名に変換する
					// A CN starting with S-1-5-21- is a SID rather than a name. It is translated
					// to an account name and looked up again to get a usable path.
					if (v.StartsWith("S-1-5-21-") == true)
					{
						//SIDから名前に変換
						// S-1-5-21-xxxx-xxxx-xxxx-500 → Administrator
						// S-1-5-21-xxxx-xxxx-xxxx-1001 → TestUser
						SecurityIdentifier sid = new SecurityIdentifier(v);
						string Account_Name;
						try
						{
							Account_Name = sid.Translate(typeof(NTAccount)).Value;
						}
						catch (IdentityNotMappedException)
						{
							array.Add(v + "; " + Messages.Message(MESSAGE_0000001007_Error_CannotADSearch) + "; (@TorvoLio_NTAccountProperty.DispalyGroupName.UserMatrix_AddRoSetAD_PropertyMember)");
							continue;
						}

						// A null result means the lookup found nothing, and the entry becomes an
						// error text instead of a path.
						AccountProperty a = AccountDirectory.GetPropertyByAccount(AccountPropertyLoad.Group_SID_Description_Member, Account_Name, "");
						if (a == null)
						{
							AccountDirectory.GetLdapPathForAccount(LongNameFixed, "");
							AccountDirectory.GetDnsDomainName(LongNameFixed);

							// The list keeps a readable entry, made of the account name and
							// message 1007, in place of the path, so it still has one entry per
							// attribute value.
							string context = Account_Name + "; " + Messages.Message(MESSAGE_0000001007_Error_CannotADSearch) + "; (@TorvoLio_NTAccountProperty.DispalyGroupName.UserMatrix_AddRoSetAD_PropertyMember)";
							strPath = context;
						}
						else
						{
							int posCn = a.m_searchResult.Path.IndexOf("CN");
							strPath = a.m_searchResult.Path.Substring(posCn);
						}
					}
					#endregion

					array.Add(strPath);
				}
			}

			// Users get the Domain Users DN appended to their group list; groups do not.
			if (strPropertyName == "memberof" && IsUser)
			{
				//ユーザは、Domain Usersにも所属する
				string DomainUserDN = GetDomainUsersDN();
				array.Add(DomainUserDN);
			}

			return (array);
		}
		private static string GetDomainUsersDN()
		{
			if (s_domainUsersDN == null)
			{
				string[] properties = AccountDirectory.GetLdapProperties(AccountPropertyLoad.Group_SID);
				SearchResult result = AccountDirectory.FindOneLdapByAccount(AccountDirectory.GetThisPCLdapPath(), LdapLoad.SetLDAPPropertiesToLoad_UserDefine, "Domain Users", properties);

				// On failure the error text itself is cached and returned. Later calls return the
				// same text without searching again, and the error is logged only once.
				if (result == null)
				{
					string message = "Error;Domain Users; Could not find the domain.";
					s_domainUsersDN = message;
					FADLog.Error("", new Exception(s_domainUsersDN));
					return s_domainUsersDN;
				}
				s_domainUsersDN = result.Path.Substring("LDAP://".Length);
			}
			return (s_domainUsersDN);
		}
		#endregion

		#region その他メソッド [GetDataType]
		/// <summary>
		/// データ種別取得
		/// </summary>
		/// <returns>データ種別取得</returns>
		public DataType GetDataType()
		{
			return (m_DataType);
		}
		#endregion

    }
}
