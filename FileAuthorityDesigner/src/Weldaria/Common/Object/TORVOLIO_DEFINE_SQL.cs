/*
 * Prefixes of SELECT statements that callers complete by appending a value. The M_User and
 * M_UserGroup prefixes end just after an opening quote, so the caller must close them with "';".
 * All four prefixes filter on DeleteFlg = 'false'.
 */
using System;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// SQL取得用の定数を設定する部品
    /// </summary>
    public class TORVOLIO_DEFINE_SQL
    {
        public static readonly string SQL_M_Environment = "SELECT * FROM M_Environment WHERE DeleteFlg = 'false' AND OrganizationSEQNo = ";
        public static readonly string SQL_M_User = "SELECT SEQNo, UserName, Password FROM M_User WHERE DeleteFlg = 'false' AND UserID = '";
        public static readonly string SQL_M_UserGroup = "SELECT GroupSEQNo, OrganizationSEQNo FROM M_UserGroup WHERE DeleteFlg = 'false' AND  UserSEQNo = '";
        public static readonly string SQL_M_Color = "SELECT * FROM M_Color WHERE DeleteFlg = 'false' AND SEQNo=";
        public TORVOLIO_DEFINE_SQL()
        {
        }
    }
}
