/*
 * Translates SIDs to account names through a process-wide dictionary, and account names back to
 * SIDs without caching. The dictionary is locked only while it is read or written, so the slow
 * lookup itself runs outside the lock and does not hold up other threads. When the standard
 * translation reports an unmapped identity and LsaLookup is active, both directions fall back to
 * LsaLookup.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using FileAuthorityDesigner.Lib;
using Lsa;

namespace FileAuthorityDesigner
{
    //============================================================
    // SID -> アカウント名の変換に同じ SID が何度も出るので、結果をプロセス内で使い回す
    // 目的:名前変換はドメインへの問い合わせが挟まるので、同一プロセス内では引き直さない
    //============================================================
    internal static class SidNameCache
    {
        /// <summary>
        /// Also serves as the lock object for every access.
        /// </summary>
        private static readonly Dictionary<SecurityIdentifier, IdentityReference> s_cache =
            new Dictionary<SecurityIdentifier, IdentityReference>();

        //============================================================
        // キャッシュの破棄
        // 目的:前の SID を引き継がないようにする・長時間動かした時に解放する
        //============================================================
        public static void Clear()
        {
            lock (s_cache) 
            {
                s_cache.Clear();
            }
        }

        //============================================================
        // SID をアカウント名に変換する
        //============================================================
        public static IdentityReference Translate(SecurityIdentifier sid)
        {
            if (sid == null)
            {
                throw new ArgumentNullException("sid");
            }

            IdentityReference name;
            lock (s_cache) 
            {
                // Unmapped SIDs are cached too, so a SID is looked up only once until Clear.
                if (s_cache.TryGetValue(sid, out name))
                {
                    return name;
                }
            }

            try
            {
                // Runs outside the lock, so two threads missing on the same SID may both look it
                // up; the later store replaces the earlier one. Exceptions other than
                // IdentityNotMappedException propagate, and nothing is cached.
                name = sid.Translate(typeof(NTAccount));
            }
            catch (IdentityNotMappedException)
            {
                name = sid;//名前が引けない SID は SID のまま返す
                // Off Windows there is no LSA to ask: its stand-in looks in this PC's directory.
                if (LsaLookup.Active)
                {
                    // The fallback result is used only when it is not null; otherwise the SID
                    // itself is returned.
                    name = LsaLookup.ToName(sid, LdapSearcher.WithServer(AccountDirectory.GetThisPCLdapPath()), NetServers.GetDomainInfo(AccountDirectory.ThisPCMachineName).DomainOrWorkgroupName) ?? name;
                }
            }

            lock (s_cache) 
            {
                s_cache[sid] = name;
            }
            return name;
        }

        //============================================================
        // アカウント名を SID に変換する(新しい権限のため)
        //============================================================
        public static SecurityIdentifier ToSid(string longName)
        {
            try
            {
                // Not cached, so each call queries again.
                return (SecurityIdentifier)new NTAccount(longName).Translate(typeof(SecurityIdentifier));
            }
            catch (IdentityNotMappedException) when (LsaLookup.Active)
            {
                // Off Windows there is no LSA to ask: its stand-in looks in this PC's directory.
                SecurityIdentifier sid = LsaLookup.ToSid(new NTAccount(longName), LdapSearcher.WithServer(AccountDirectory.GetThisPCLdapPath()));
                // With no fallback result, the original exception is rethrown with its stack. With
                // LsaLookup inactive, the filter lets that exception pass straight through.
                if (sid == null)
                {
                    throw;
                }
                return sid;
            }
        }
    }
}
