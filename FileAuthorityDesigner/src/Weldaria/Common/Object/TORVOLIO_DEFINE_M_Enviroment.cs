/*
 * Key names and a mask string. USERSEQNO is the application-scope key under which CheckLogin
 * stores the logged-in user's SEQNo.
 */
using System;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// SQLで使用するM_Environmentで使う定数
    /// </summary>
    public class TORVOLIO_DEFINE_M_Enviroment
    {
        public static string PASSWORDMASK = "*****";

        public static string ORGANIZATIONSEQNO = "OrganizationSEQNo";
        public static string USERSEQNO = "UserSEQNo";
        public TORVOLIO_DEFINE_M_Enviroment()
        {
        }
    }
}
