/*
 * Maps each member name or DN to the key that picks its user matrix column, and caches the result
 * so each name is looked up once. A name that resolves to a domain SID keys as "SID:" plus that
 * SID, so different spellings of one account share a column. Other names, including those whose
 * lookup fails, key as themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.Core
{
    /// <summary>
    /// ユーザーマトリックスの列を一意化するキーを、メンバーごとに解決して保持します。
    /// <para>ドメイン SID を持つアカウントは SID から、それ以外はアカウント名または DN をそのままキーにします。</para>
    /// </summary>
    internal sealed class UserMatrixColumnKeys
    {
        private const string SID_KEY_PREFIX = "SID:";
        private const string DOMAIN_SID_PREFIX = "S-1-5-21-"; // Authority=5 (NT Security Authority) SubAuthorities[0]=21.
        private readonly Func<string, SecurityIdentifier> m_lookupSid;
        private readonly Dictionary<string, string> m_keys = new Dictionary<string, string>();

        public UserMatrixColumnKeys(Func<string, SecurityIdentifier> lookupSid)
        {
            m_lookupSid = lookupSid;
        }

        /// <summary>
        /// ドメイン SID があれば "SID:" 付きの SID を、なければ渡された名前をキーとして返します。
        /// </summary>
        public static string MakeKey(string strNTAccount_OR_strLDAP_DN_Full, SecurityIdentifier sid)
        {
            if (sid != null && sid.Value.StartsWith(DOMAIN_SID_PREFIX, StringComparison.Ordinal))
            {
                return SID_KEY_PREFIX + sid.Value;
            }
            return strNTAccount_OR_strLDAP_DN_Full;
        }

        /// <summary>名前に対応するキーを返します。解決済みのキーはキャッシュから返します。</summary>
        public string Get(string strNTAccount_OR_strLDAP_DN_Full)
        {
            // The lock covers only the cache and not the lookup, so two threads may resolve the
            // same name at once; the later store wins.
            lock (m_keys)
            {
                if (m_keys.TryGetValue(strNTAccount_OR_strLDAP_DN_Full, out string cached))
                {
                    return cached;
                }
            }

            SecurityIdentifier sid = null;
            try
            {
                sid = m_lookupSid(strNTAccount_OR_strLDAP_DN_Full);
            }
            catch (Exception e)
            {
                FADLog.Error("UserMatrixColumnKeys; " + strNTAccount_OR_strLDAP_DN_Full, e);
            }

            // A failed lookup is cached as the plain name, so it is not retried.
            string key = MakeKey(strNTAccount_OR_strLDAP_DN_Full, sid);
            lock (m_keys)
            {
                m_keys[strNTAccount_OR_strLDAP_DN_Full] = key;
            }
            return key;
        }

        /// <summary>リストの各名前に対応するキーを同じ順で返します。</summary>
        public List<string> GetAll(ArrayList list)
        {
            // Null in gives null out, which AddRow treats as no list.
            if (list == null)
            {
                return null;
            }
            var result = new List<string>(list.Count);
            foreach (string v in list)
            {
                result.Add(Get(v));
            }
            return result;
        }
    }
}
