/*
 * Checks a login against the system database and, on success, publishes the user's identity into
 * the shared application scope. The constructor hands the scopes and request details to the
 * inherited Init. CheckLogin then looks up the user ID in M_User, compares the password, looks up
 * the user's group row in M_UserGroup and copies the identifiers into m_htApplicationScope. The
 * user ID passes through BlockforSQLInjection before it is concatenated into the query text.
 */
using System;
using System.Data;
using System.Collections;
using WeldariaDB.Common.Object;
using WeldariaDB.Common.Database;
using SpreadsheetGear;
using System.Runtime.CompilerServices;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Shapes;

namespace Weldaria.Common.Object
{
    public class TorvoLio_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB : TorvoLio_DBMacro1_0_0_0_Functions_DBState
    {
        public TorvoLio_DBMacro1_2_0_0_Login_EnviromentXML_SystemDB(string p_IPAddress
                                                               , string p_strSessionID
                                                               , string p_strUserID
                                                               , string p_strBrowserID
                                                               , string p_strFormCode
                                                               , System.Collections.Hashtable p_htSystemScope
                                                               , System.Collections.Hashtable p_htApplicationScope)
        {
            // Init takes the two scopes first and the IP address third, which is a different order
            // from this constructor's parameters.
            Init(p_htSystemScope, p_htApplicationScope, p_IPAddress, p_strSessionID, p_strUserID, p_strBrowserID, p_strFormCode);
        }

        /// <summary>
        /// Returns true only when exactly one user row and exactly one group row exist and the
        /// password matches. Every false path sets strLoginErrorMessage, and a true result leaves
        /// it unchanged.
        /// </summary>
        public bool CheckLogin(string p_strUserID, string p_strPassword, ref string strLoginErrorMessage)
        {
            string strUserSEQNo = "";

            DataTable dtM_User;
            string strUserID = p_strUserID;
            // Only the copy used in the query is rewritten; the original p_strUserID is what gets
            // stored as UserID below.
            BlockforSQLInjection(ref strUserID);
            // The query text is the SQL_M_User prefix, then the rewritten ID, then a closing quote
            // and semicolon, and it runs against the System database.
            dtM_User = Fill(DBMacro_DB_Index.System, TORVOLIO_DEFINE_SQL.SQL_M_User + strUserID + "';", "DT_M_USER");
            if (dtM_User.Rows.Count == TORVOLIO_DEFINE_DB.DB_COUNT_ZERO)
            {
                strLoginErrorMessage = "ユーザーID が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。";
                return false;
            }
            else if (dtM_User.Rows.Count != TORVOLIO_DEFINE_DB.DB_COUNT_1)
            {
                strLoginErrorMessage = "ユーザーID が重複しています。システム管理者にユーザIDを確認してください。; Count=" + dtM_User.Rows.Count.ToString();
                return false;
            }

            //2018/08/22 暗号化処理実装　Start
            if (p_strPassword != TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(dtM_User.Rows[TORVOLIO_DEFINE_DB.DB_POSITION_ZERO]["Password"].ToString()))
            {
                strLoginErrorMessage = "パスワードが一致しません。もう一度入力するか、システム管理者にパスワードをリセットしてもらってください。";
                return false;
            }
            //2018/08/22 暗号化処理実装　End

            strUserSEQNo = dtM_User.Rows[TORVOLIO_DEFINE_DB.DB_POSITION_ZERO]["SEQNo"].ToString();

            // The group lookup keys on the SEQNo from the single M_User row, not on the user ID.
            DataTable dtM_UserGroup = Fill(DBMacro_DB_Index.System, TORVOLIO_DEFINE_SQL.SQL_M_UserGroup + strUserSEQNo + "';", "DT_M_UserGroup");

            if (dtM_UserGroup.Rows.Count == TORVOLIO_DEFINE_DB.DB_COUNT_ZERO)
            {
                strLoginErrorMessage = "組織ID(M_UserGroup) が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。";
                return false;
            }
            else if (dtM_UserGroup.Rows.Count != TORVOLIO_DEFINE_DB.DB_COUNT_1)
            {
                strLoginErrorMessage = "組織ID(M_UserGroup) が存在しません。もう一度入力するか、システム管理者にユーザIDを確認してください。; Count=" + dtM_UserGroup.Rows.Count.ToString();
                return false;
            }

            // Scope values are written only after every check has passed, so a failed login leaves
            // m_htApplicationScope untouched.
            m_htApplicationScope[TORVOLIO_DEFINE_M_Enviroment.USERSEQNO] = strUserSEQNo;
            m_htApplicationScope["UserID"] = p_strUserID;
            m_htApplicationScope["UserName"] = dtM_User.Rows[TORVOLIO_DEFINE_DB.DB_POSITION_ZERO]["UserName"].ToString();

            m_htApplicationScope["GroupSEQNo"] = dtM_UserGroup.Rows[TORVOLIO_DEFINE_DB.DB_POSITION_ZERO]["GroupSEQNo"].ToString();
            m_htApplicationScope["OrganizationSEQNo"] = dtM_UserGroup.Rows[TORVOLIO_DEFINE_DB.DB_POSITION_ZERO]["OrganizationSEQNo"].ToString();

            return true;
        }

        /// ******************************************************************************
        /// <summary>
        /// ログイン処理でSQLインジェクション対策
        /// 
        /// 作成日 : 2017/07/20
        /// </summary>
        /// ******************************************************************************
        private void BlockforSQLInjection(ref string strUserID)
        {
            // Each listed character or sequence is replaced by a fixed letter, in this order. For
            // example, O'Neil becomes OANeil, which then matches only a stored ID spelled that
            // way.
            strUserID = strUserID.Replace("'", "A");
            strUserID = strUserID.Replace("\"", "B");
            strUserID = strUserID.Replace(";", "C");
            strUserID = strUserID.Replace(":", "D");
            strUserID = strUserID.Replace("%", "E");
            strUserID = strUserID.Replace("*", "F");
            strUserID = strUserID.Replace(" OR ", "G");
            strUserID = strUserID.Replace(" Or ", "H");
            strUserID = strUserID.Replace(" oR ", "I");
            strUserID = strUserID.Replace(" OR ", "J");
         }
    }
}
