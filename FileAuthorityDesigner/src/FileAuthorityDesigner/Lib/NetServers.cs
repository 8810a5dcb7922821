/*
 * Wraps the Windows network management calls that report a server's type, a machine's domain join
 * state, a domain's DNS name and local group membership. Server type, join information and the
 * resolved prefix name are each cached per name in static dictionaries guarded by one lock.
 * Failures are cached too, so a missing server is queried only once. GetFixedName combines
 * IsDomainController and GetDomainInfo to choose between a domain name and a server name. Every
 * buffer returned by a native call is released with NetApiBufferFree in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace FileAuthorityDesigner.Lib
{
    /// <summary>
    /// net系API
    /// </summary>
    internal static class NetServers
    {
        #region メンバ変数
        // キャッシュの同時操作防止用ロック（ConcurrentDictionary 代替）。
        // Dictionary は複数スレッドから同時操作すると内部状態が壊れ得るため、
        // 静的フィールドへのアクセスはすべてこのロックで囲む。
        private static readonly object s_lock = new object();

        /// <summary>
        /// サーバが見つかったらサーバタイプ、見つからなかったら0でキャッシュ
        /// 様々なタイプのサーバがあるが、16or8（ドメインコントローラー）しか扱わない
        /// SERVER_INFO_101.sv101_typeで判定
        /// </summary>
        private static readonly Dictionary<string, int> s_serverType = new Dictionary<string, int>();

        /// <summary>
        /// ドメイン参加情報のキャッシュ
        /// </summary>
        private static readonly Dictionary<string, DomainInfo> s_domainInfo = new Dictionary<string, DomainInfo>();
        internal struct DomainInfo
        {
            public NetJoinStatus JoinStatus;
            public string DomainOrWorkgroupName;
        }

        /// <summary>
        /// サーバ名→最終名称のキャッシュ
        /// </summary>
        private static readonly Dictionary<string, string> s_fixedName = new Dictionary<string, string>();
        /// <summary>
        /// Null means not computed yet; IsThisPCJoinedToDomain sets it once.
        /// </summary>
        private static object s_isThisPCJoinedToDomain = null;
        #endregion

        #region ドメイン情報取得

        /// <summary>
        /// サーバー種別を取得
        /// キャッシュがあるならキャッシュから。
        /// </summary>
        /// <param name="serverName">サーバー名</param>
        /// <returns>サーバー種別</returns>
        private static int GetServerType(string serverName)
        {
            //キャッシュがあるならキャッシュから
            lock (s_lock) { if (s_serverType.TryGetValue(serverName, out int result)) { return result; } }

            //見つからなかったが未定義
            int serverType = 0;

            //構造体作成
            IntPtr ptrInfo = (new IntPtr());
            try
            {
                // Level 101 fills a SERVER_INFO_101 buffer whose sv101_type holds the server type
                // flags.
                if (NetNative.NetServerGetInfo(serverName, NetNative.SERVER_INFO_LEVEL_101, out ptrInfo) == NetNative.NO_ERROR)
                {
                    //バッファを、構造体へ変換して情報取得
                    NetNative.SERVER_INFO_101 serverInfo = new NetNative.SERVER_INFO_101();
                    serverInfo = (NetNative.SERVER_INFO_101)(Marshal.PtrToStructure(ptrInfo, serverInfo.GetType()));

                    // 各項目に値を設定
                    serverType = serverInfo.sv101_type;
                }
            }
            finally
            {
                if (ptrInfo != IntPtr.Zero) { NetNative.NetApiBufferFree(ptrInfo); }
            }

            //見つかってもなくても、serverTypeを変更・設定してキャッシュに入れる。
            lock (s_lock) { s_serverType[serverName] = serverType; }
            return serverType;
        }
		/// <summary>
		/// serverName存在確認
		/// </summary>
		/// <param name="serverName">存在確認サーバ名</param>
		/// <returns>true:存在する</returns>
        public static bool Exists(string serverName)
        {
            // Any nonzero type counts as existing, because failed lookups are cached as 0.
            return (GetServerType(serverName) != 0);
        }
        /// <summary>
        /// serverName、ドメインコントローラー()かどうか
        /// </summary>
        /// <param name="serverName">ドメインコントローラー確認サーバ名</param>
        /// <returns>trueドメインコントローラー。falseドメインコントローラーでない</returns>
        public static bool IsDomainController(string serverName)
        {
            uint v = (uint)GetServerType(serverName);
            // A server counts as a domain controller when either the backup or the primary
            // controller bit is set; a cached 0 gives false.
            return ((v & NetNative.SV_TYPE_DOMAIN_BAKCTRL) == NetNative.SV_TYPE_DOMAIN_BAKCTRL ||
                    (v & NetNative.SV_TYPE_DOMAIN_CTRL) == NetNative.SV_TYPE_DOMAIN_CTRL);
        }

        /// <summary>
        /// ドメイン参加情報取得
        /// キャッシュがあるならキャッシュから。
        /// </summary>
        /// <param name="workstationName">ワークステーション名</param>
        /// <returns>参加状態とドメイン名 or ワークグループ名</returns>
        public static DomainInfo GetDomainInfo(string workstationName)
        {
            //キャッシュがあるならキャッシュから
            lock (s_lock) { if (s_domainInfo.TryGetValue(workstationName, out DomainInfo result)) { return result; } }

            DomainInfo domainInfo;
            // These defaults are returned when the call fails: unknown status and an empty name.
            domainInfo.JoinStatus = NetJoinStatus.NetSetupUnknownStatus;
            domainInfo.DomainOrWorkgroupName = "";

            //構造体作成
            IntPtr ptrInfo = (new IntPtr());
            try
            {
                if (NetNative.NetGetJoinInformation(workstationName, out ptrInfo, out NetJoinStatus BufferType) == NetNative.NO_ERROR)
                {
                    domainInfo.JoinStatus = BufferType;
                    // The buffer holds a name string only for domain or workgroup status;
                    // otherwise the name stays empty.
                    if (BufferType == NetJoinStatus.NetSetupDomainName || BufferType == NetJoinStatus.NetSetupWorkgroupName)
                    {
                        domainInfo.DomainOrWorkgroupName = Marshal.PtrToStringUni(ptrInfo);
                    }
                }
            }
            finally
            {
                if (ptrInfo != IntPtr.Zero)
                {
                    NetNative.NetApiBufferFree(ptrInfo);
                }
            }

            //見つかってもなくても、設定してキャッシュに入れる。
            lock (s_lock) { s_domainInfo[workstationName] = domainInfo; }
            return domainInfo;
        }
        public static bool IsThisPCJoinedToDomain
        {
            get
            {
                if (s_isThisPCJoinedToDomain == null)
                {
                    // Asks about this machine once; the result is reused for the rest of the
                    // process.
                    s_isThisPCJoinedToDomain = (GetDomainInfo(AccountDirectory.ThisPCMachineName).JoinStatus == NetJoinStatus.NetSetupDomainName);
                }
                return ((bool)s_isThisPCJoinedToDomain);
            }
        }
        #endregion

        #region GetFixedName・GetFixedNameFromFullPath　ADSearch用
        /// <summary>
        /// Prefix（ドメイン名 or コンピュータ名）
        /// ドメインコントローラーでドメインに参加しているならドメイン名、それ以外はサーバ名。
        /// 結果はキャッシュする。
        /// </summary>
        /// <param name="serverName">サーバー名</param>
        /// <returns>ドメイン名、取れないならサーバ名。</returns>
        public static string GetFixedName(string serverName)
        {
            //キャッシュがあるならキャッシュから
            lock (s_lock) { if (s_fixedName.TryGetValue(serverName, out string result)) { return result; } }

            string serverNameFixed = serverName;
            // Only a domain controller whose join status is a domain name is replaced by that
            // domain name. An ordinary server FS01 stays FS01, and a failed lookup also leaves the
            // server name unchanged.
            if (IsDomainController(serverName))
            {
                DomainInfo info = GetDomainInfo(serverName);
                if (info.JoinStatus == NetJoinStatus.NetSetupDomainName)
                {
                    serverNameFixed = info.DomainOrWorkgroupName;
                }
            }

            //見つかってもなくても、修正・設定してキャッシュに入れる。
            lock (s_lock) { s_fixedName[serverName] = serverNameFixed; }
            return serverNameFixed;
        }
        public static string GetFixedNameFromFullPath(string fullPath)
        {
            return (GetFixedName(NetShares.GetServerName(fullPath)));
        }

        /// <summary>
        /// NetBIOSドメイン名からドメインDNS名を取得
        /// </summary>
        /// <param name="netBiosDomainName">netBIOSﾄﾞﾒｲﾝ名</param>
        /// <returns>ドメインDNS名</returns>
        public static string GetDnsDomainName(string netBiosDomainName)
        {
            // ﾄﾞﾒｲﾝ情報を詳細に取得
            string dnsDomainName = "";
            //構造体作成
            IntPtr ptrInfo = (new IntPtr());
            try
            {
                //取得
                if (NetNative.DsGetDcName(null, netBiosDomainName, IntPtr.Zero, null,
                    NetNative.DS_RETURN_DNS_NAME | NetNative.DS_IS_FLAT_NAME,
                    out ptrInfo) == NetNative.NO_ERROR)
                {
                    //ドメインコントローラーの名前
                    //https://docs.microsoft.com/ja-jp/windows/win32/api/dsgetdc/ns-dsgetdc-domain_controller_infoa
                    NetNative.DOMAIN_CONTROLLER_INFO dcInfo = new NetNative.DOMAIN_CONTROLLER_INFO();
                    dcInfo = (NetNative.DOMAIN_CONTROLLER_INFO)Marshal.PtrToStructure(ptrInfo, dcInfo.GetType());

                    //netBIOS名を渡して、DNS名も取得
                    dnsDomainName = dcInfo.DomainName;
                }
            }
            finally
            {
                if (ptrInfo  != IntPtr.Zero) { NetNative.NetApiBufferFree(ptrInfo); }
            }
            return dnsDomainName;
        }
        #endregion

        #region ローカルグループ・ユーザのメンバー取得
        /// <summary>
        /// ローカルグループのメンバー取得
        /// </summary>
        /// <param name="serverName">サーバー名</param>
        /// <param name="groupName">グループ名</param>
        /// <returns>メンバー</returns>
		public static ArrayList GetLocalGroupMembers(string serverName, string groupName)
		{
			ArrayList members = null;
			IntPtr pBuf = IntPtr.Zero;
			try
			{

				int EntriesRead;
				int TotalEntries;
				int resumeHandle = 0;
				// MAX_PREFERRED_LENGTH lets the API allocate room for all entries, so the result
				// of one call with a zero resume handle is read as the whole list.
				int result = NetNative.NetLocalGroupGetMembers(serverName, groupName, NetNative.INFO_LEVEL_2, out pBuf, NetNative.MAX_PREFERRED_LENGTH, out EntriesRead, out TotalEntries, ref resumeHandle);
				// Returns null, not an empty list, when the call fails or the group has no
				// members.
				if (result == NetNative.NO_ERROR && EntriesRead > 0)
				{
					members = new ArrayList();
					int nStructSize = Marshal.SizeOf(new NetNative.LOCALGROUP_MEMBERS_INFO_2());
					for (int j = 0; j < EntriesRead; j++)
					{
						// Entries lie back to back in the buffer, so entry j starts at pBuf plus j
						// times the struct size; the third entry, for example, starts at 2 × size.
						NetNative.LOCALGROUP_MEMBERS_INFO_2 objSTRUC =
							(NetNative.LOCALGROUP_MEMBERS_INFO_2)Marshal.PtrToStructure((IntPtr)((long)pBuf + nStructSize * j), new NetNative.LOCALGROUP_MEMBERS_INFO_2().GetType());

						// Level 2 entries carry the member as domain\name.
						members.Add(objSTRUC.lgrmi2_domainandname);
					}
				}
			}
			finally
			{
				if (pBuf != IntPtr.Zero) { NetNative.NetApiBufferFree(pBuf); }
			}
			return members;
		}

		/// <summary>
		/// ユーザのローカルグループ名取得
		/// </summary>
		/// <param name="serverName">サーバー名</param>
		/// <param name="userName">ユーザー名</param>
		/// <returns>ローカルグループ名</returns>
		public static ArrayList GetUserLocalGroups(string serverName, string userName)
		{
			ArrayList members = null;
			IntPtr pBuf = IntPtr.Zero;
			try
			{

				int EntriesRead;
				int TotalEntries;
				// Level 0 with flags 0 asks for local group names; as above, the method returns
				// null when nothing is read.
				int result = NetNative.NetUserGetLocalGroups(serverName, userName, NetNative.LEVEL_0, 0, out pBuf, NetNative.MAX_PREFERRED_LENGTH, out EntriesRead, out TotalEntries);
				if (result == NetNative.NO_ERROR && EntriesRead > 0)
				{
					members = new ArrayList();
					int nStructSize = Marshal.SizeOf(new NetNative.LOCALGROUP_USERS_INFO_0());
					for (int j = 0; j < EntriesRead; j++)
					{
						NetNative.LOCALGROUP_USERS_INFO_0 objSTRUC = (NetNative.LOCALGROUP_USERS_INFO_0)Marshal.PtrToStructure(
							(IntPtr)((long)pBuf + nStructSize * j), (new NetNative.LOCALGROUP_USERS_INFO_0()).GetType());

						// Group names come back without a prefix, so the server name is added in
						// front, e.g. server PC01 and group Users give PC01\Users.
						members.Add(serverName + "\\" + objSTRUC.lgrui0_name);
					}
				}
			}
			finally
			{
				if (pBuf != IntPtr.Zero) { NetNative.NetApiBufferFree(pBuf); }
			}
			return members;
		}
		#endregion
	}
}
