/*
 * Builds database connection entries and per-organization settings into shared Hashtable scopes.
 * ReadEnviromentSystemDB_FromXML fills the System slot of a DBMacro_ConnectionInfo array from
 * static settings. ReadEnviromentDBs_FromSystemDB queries and logs through the System database
 * index. It reads one M_Environment row for the organization's SEQNo and fills the User, User_Key
 * and Weldaria slots of the array held in the organization scope, plus file paths and display
 * values. It then reads one M_Color row. Each failed check logs to the System database and then
 * throws a plain Exception, leaving whatever was already written in the scopes.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// システム環境管理
    /// </summary>
    public class TorvoLio_Enviroment
    {
        /// <summary>システム共有DB環境情報取得</summary>
        /// <param name="p_htSystemScope">Systemスコープ</param>
        /// <returns>成功ならTrue</returns>
        public static bool ReadEnviromentSystemDB_FromXML(Hashtable p_htSystemScope)
        {
            // The array is created only when the scope lacks it, so a second call reuses the
            // existing array and overwrites just the System slot.
            if (p_htSystemScope["DBMacro_ConnectionInfos"] == null)
            {//DB管理情報
                // The array length is DB_INDEX_MAXCOUNT, and each slot is addressed by converting
                // a DBMacro_DB_Index value to int.
                p_htSystemScope["DBMacro_ConnectionInfos"] = new DBMacro_ConnectionInfo[TORVOLIO_DB_MACRO.DB_INDEX_MAXCOUNT];
            }
            DBMacro_ConnectionInfo[] DBMacro_ConnectionInfos = (DBMacro_ConnectionInfo[])p_htSystemScope["DBMacro_ConnectionInfos"];

            // One string holds the connection string with the real password, and it is reused for
            // both ConnectionString and ConnectionString_Log.
            string strConnectionString;                                                 	//EAPDB接続文字列

            //各DBの設定ファイルの読み込み(EAPDB_System_DB)
            string DBServer = TorvoLio_Static.Static_GetEAPDB_System_DBServer();
            string DBName = TorvoLio_Static.Static_GetEAPDB_System_DBName();
            string ID = TorvoLio_Static.Static_GetEAPDB_System_DBUser();
            string Pass = TorvoLio_Static.Static_GetEAPDB_System_DBPass();
            // The stored password goes through the decrypt helper before it is placed in the
            // connection string.
            Pass = TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(Pass);
            // The connection timeout goes into the connection string, while the command timeout is
            // stored separately in nCommandTimeOut.
            int iConnectionTimeout = TorvoLio_Static.Static_GetEAPDB_System_ConnectionTimeOut();

            strConnectionString = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
                DBServer, DBName, ID, Pass, iConnectionTimeout);

            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)] = new DBMacro_ConnectionInfo();
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].nCommandTimeOut = TorvoLio_Static.Static_GetEAPDB_System_CommandTimeOut();
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString = strConnectionString;
            // This second string is built from the same inputs with the PASSWORDMASK constant in
            // place of the password. ConnectionString and ConnectionString_Log still hold the
            // decrypted one.
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString_PasswordMask
                            = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
                    DBServer, DBName, ID, TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK, iConnectionTimeout);

            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString_Log = strConnectionString;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.System)].nLogKind_Level = TorvoLio_Static.Static_GetEAPDB_System_LogKind_Level();

            //情報ファイル出力用ログ出力
            p_htSystemScope["EAPDB_System_DBNameForInfomation"] = DBServer + "/" + DBName;

            // Every path that reaches this point returns true, and no branch returns false.
            return true;
        }
        
        /// <summary>組織単位のDB環境情報取得</summary>
        /// <param name="TORVOLIO_DBMacro"></param>
        /// <param name="p_htOrganizationScope">Organization スコープ</param>
        /// <param name="p_htApplicationScope">Application スコープ</param>
        public static void ReadEnviromentDBs_FromSystemDB(TorvoLio_DBMacro1_0_0_0_Functions_DBState TORVOLIO_DBMacro,
            Hashtable p_htOrganizationScope, Hashtable p_htApplicationScope)
        {
            // This method does not create the array, so the organization scope must already hold
            // one of sufficient length before the call, or the slot assignments below fail.
            DBMacro_ConnectionInfo[] DBMacro_ConnectionInfos = (DBMacro_ConnectionInfo[])p_htOrganizationScope["DBMacro_ConnectionInfos"];

            // If the key is missing, ToString on the null entry throws.
            string strSEQNo = p_htApplicationScope[TORVOLIO_DEFINE_M_Enviroment.ORGANIZATIONSEQNO].ToString();
            int nSEQNo;
            // The TryParse result is ignored. A non-numeric value leaves nSEQNo at 0, so the query
            // runs with 0 rather than failing here.
            int.TryParse(strSEQNo, out nSEQNo);

            // Only the parsed integer is appended. For example, "12" produces SQL_M_Environment
            // followed by 12.
            string strSQL = TORVOLIO_DEFINE_SQL.SQL_M_Environment + nSEQNo;
            DataTable dtbls = TORVOLIO_DBMacro.Fill(DBMacro_DB_Index.System, strSQL, "DT_M_ENVIROMENT");

            string Message;

            // SEQNoが1件でない場合
            if (dtbls.Rows.Count != TORVOLIO_DEFINE_DB.DB_COUNT_1)
            {
                Message = "Error; TorvoLio_DBMacro_Sub ; M_Enviromentテーブルに該当がありません。;  SQL=" + strSQL;
                TORVOLIO_DBMacro.Log_Logging(DBMacro_DB_Index.System, TORVOLIO_DEFINE_M_Log_KindID.ERROR,
                    TORVOLIO_DEFINE_M_Log_CategoryID.PAGE_LOGIN, TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING, Message, null);
                throw new Exception(Message);
                // 組織が見つかりませんでした。
            }

            string strConnectionString;                                                 	//EAPDB接続文字列

            // EAPDB_User SEQNo
            Message = "";
            //各DBの設定ファイルの読み込み(EAPDB_User)

            string DBServer = dtbls.Rows[0]["EAPDB_User_DBServer"].ToString();      //データベースサーバ名EAPDB_User
            string DBName = dtbls.Rows[0]["EAPDB_User_DBName"].ToString();          //データベース名EAPDB_User
            string ID = dtbls.Rows[0]["EAPDB_User_DBUser"].ToString();              //データベース接続ユーザEAPDB_User
            string Pass = TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(dtbls.Rows[0]["EAPDB_User_DBPass"].ToString());             //データベース接続パスワードEAPDB_User
            // int.Parse throws on an empty or non-numeric column value. A bad timeout in the row
            // stops the method after the earlier values have been read but before any slot is
            // written.
            int iConnectionTimeout = int.Parse(dtbls.Rows[0]["EAPDB_User_ConnectionTimeOut"].ToString());//データベース接続タイムアウト時間[s]EAPDB_User
            int iCommandTimeout = int.Parse(dtbls.Rows[0]["EAPDB_User_CommandTimeOut"].ToString());	//データベースコマンドタイムアウト時間[s]EAPDB_User

            strConnectionString = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
                DBServer, DBName, ID, Pass, iConnectionTimeout);

            // The slot gets a new entry, replacing any previous entry for this index.
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)] = new DBMacro_ConnectionInfo();
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].nCommandTimeOut = iCommandTimeout;
            // 接続文字列等をセット
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString = strConnectionString;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString_PasswordMask
                = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
                    DBServer, DBName, ID, TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK, iConnectionTimeout);

            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString_Log = strConnectionString;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].nLogKind_Level = int.Parse(dtbls.Rows[0]["LogKind_Level"].ToString());

            //情報ファイル出力用ログ出力
            p_htOrganizationScope["EAPDB_User_DBNameForInfomation"] = DBServer + "/" + DBName;


            // EAPDB_User_Key SEQNo   
            //各DBの設定ファイルの読み込み(EAPDB_User_Key)

            DBServer = dtbls.Rows[0]["EAPDB_User_DBServer"].ToString();                                         //データベースサーバ名EAPDB_User
            DBName = dtbls.Rows[0]["EAPDB_User_DBName"].ToString();                                         //データベース名EAPDB_User
            ID = dtbls.Rows[0]["EAPDB_User_DBUser"].ToString();                                             //データベース接続ユーザEAPDB_User
            Pass = TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(dtbls.Rows[0]["EAPDB_User_DBPass"].ToString());//データベース接続パスワードEAPDB_User
            iConnectionTimeout = int.Parse(dtbls.Rows[0]["EAPDB_User_ConnectionTimeOut"].ToString());       //データベース接続タイムアウト時間[s]EAPDB_User
            iCommandTimeout = int.Parse(dtbls.Rows[0]["EAPDB_User_CommandTimeOut"].ToString());             //データベースコマンドタイムアウト時間[s]EAPDB_User

            // The values read just above feed this connection string and the User_Key slot, which
            // is filled the same way as the User slot.
            strConnectionString = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
            DBServer, DBName, ID, Pass, iConnectionTimeout);

            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)] = new DBMacro_ConnectionInfo();
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].nCommandTimeOut = iCommandTimeout;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString = strConnectionString;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString_PasswordMask
                = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
                    DBServer, DBName, ID, TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK, iConnectionTimeout);

            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString_Log = strConnectionString;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User_Key)].nLogKind_Level = int.Parse(dtbls.Rows[0]["LogKind_Level"].ToString());


            //情報ファイル出力用ログ出力
            p_htOrganizationScope["EAPDB_User_Key_DBNameForInfomation"] = DBServer + "/" + DBName;


            // EAPDB_XXXXXXXX SEQNo
            //各DBの設定ファイルの読み込み(EAPDB_XXXXXXXX)

            DBServer = dtbls.Rows[0]["EAPDB_Weldaria_DBServer"].ToString();                                       //データベースサーバ名EAPDB_XXXXXXXX
            DBName = dtbls.Rows[0]["EAPDB_Weldaria_DBName"].ToString();                                       //データベース名EAPDB_XXXXXXXX
            ID = dtbls.Rows[0]["EAPDB_Weldaria_DBUser"].ToString();                                           //データベース接続ユーザEAPDB_XXXXXXXX
            Pass = TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(dtbls.Rows[0]["EAPDB_Weldaria_DBPass"].ToString());           //データベース接続パスワードEAPDB_XXXXXXXX
            iConnectionTimeout = int.Parse(dtbls.Rows[0]["EAPDB_Weldaria_ConnectionTimeOut"].ToString());    //データベース接続タイムアウト時間[s]EAPDB_XXXXXXXX
            iCommandTimeout = int.Parse(dtbls.Rows[0]["EAPDB_Weldaria_CommandTimeOut"].ToString());           //データベースコマンドタイムアウト時間[s]EAPDB_XXXXXXXX

            strConnectionString = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
                DBServer, DBName, ID, Pass, iConnectionTimeout);

            // The Weldaria slot is built from its own EAPDB_Weldaria_* columns.
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)] = new DBMacro_ConnectionInfo();
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].nCommandTimeOut = iCommandTimeout;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString = strConnectionString;
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString_PasswordMask
                = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(
                    DBServer, DBName, ID, TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK, iConnectionTimeout);

            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].nLogKind_Level = int.Parse(dtbls.Rows[0]["LogKind_Level"].ToString());
            // The log connection string is copied from the User slot. Log output for this slot
            // therefore goes through the User database connection, so the User slot must be filled
            // first.
            DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString_Log = DBMacro_ConnectionInfos[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString_Log;

            //情報ファイル出力用ログ出力
            p_htOrganizationScope["EAPDB_Weldaria_DBNameForInfomation"] = DBServer + "/" + DBName;
            // This runs after the Weldaria entry and info name are already stored, so on a failure
            // the organization scope is left partly filled. It checks the Weldaria database name,
            // not the User one.
            CheckDBVersion(TORVOLIO_DBMacro, DBName, TorvoLio_Static.Static_GetEAPDB_Weldaria_Version());
            
            //ファイル管理
            string strPhysicalApplicationPath = TorvoLio_Static.Static_GetPhysicalApplicationPath();
            // The physical application path and the column value are joined by plain concatenation
            // with no separator added. Any slash between them must come from one of the two
            // values.
            p_htOrganizationScope["FilePath_Application_Template"] = strPhysicalApplicationPath + dtbls.Rows[0]["FilePath_Application_Template"].ToString();
            p_htOrganizationScope["FilePath_Application_Organization_Template"] = strPhysicalApplicationPath + dtbls.Rows[0]["FilePath_Application_Organization_Template"].ToString();
            p_htOrganizationScope["FilePath_Application_Organization_Temporary"] = strPhysicalApplicationPath + dtbls.Rows[0]["FilePath_Application_Organization_Temporary"].ToString();
            p_htOrganizationScope["URLPath_Organization_Image"] = dtbls.Rows[0]["URLPath_Organization_Image"].ToString();
            // The stored image URL is joined to the logo name with "/". For example, "/img" and
            // "logo.png" give "/img/logo.png".
            p_htOrganizationScope["URLPath_Organization_Image_LogoFileName"] =
            p_htOrganizationScope["URLPath_Organization_Image"] + "/" + dtbls.Rows[0]["URLPath_Organization_Image_LogoFileName"].ToString();
            // These two image paths are stored as read, without the application path prefix used
            // by the three template paths.
            p_htOrganizationScope["FilePath_Organization_ImageData"] = dtbls.Rows[0]["FilePath_Organization_ImageData"].ToString();
            p_htOrganizationScope["FilePath_Organization_ImageData_Trush"] = dtbls.Rows[0]["FilePath_Organization_ImageData_Trush"].ToString();

            // PC間でディレクトリを共有する場合のチェックにディレクトリ存在チェック
            CheckDirectory(TORVOLIO_DBMacro, p_htOrganizationScope["FilePath_Application_Template"].ToString());
            CheckDirectory(TORVOLIO_DBMacro, p_htOrganizationScope["FilePath_Application_Organization_Template"].ToString());
            CheckDirectory(TORVOLIO_DBMacro, p_htOrganizationScope["FilePath_Application_Organization_Temporary"].ToString());
            CheckDirectory(TORVOLIO_DBMacro, p_htOrganizationScope["FilePath_Organization_ImageData"].ToString());
            CheckDirectory(TORVOLIO_DBMacro, p_htOrganizationScope["FilePath_Organization_ImageData_Trush"].ToString());


            p_htOrganizationScope["Title"] = dtbls.Rows[0]["Title"].ToString();
            p_htOrganizationScope["Servicer_SEQNo"] = dtbls.Rows[0]["Servicer_SEQNo"].ToString();
            // SessionTimeOut, LogKind_Level and ColorSEQNo are stored as int, and the other values
            // as strings. A non-numeric value in any of these columns throws at the point it is
            // parsed.
            p_htOrganizationScope["SessionTimeOut"] = int.Parse(dtbls.Rows[0]["SessionTimeOut"].ToString());
            p_htOrganizationScope["LogKind_Level"] = int.Parse(dtbls.Rows[0]["LogKind_Level"].ToString());
            p_htOrganizationScope["IsUsingClipBoard"] = dtbls.Rows[0]["IsUsingClipBoard"].ToString();
            p_htOrganizationScope["ColorSEQNo"] = int.Parse(dtbls.Rows[0]["ColorSEQNo"].ToString());
            p_htOrganizationScope["LogInUser_HonorificTitle"] = dtbls.Rows[0]["LogInUser_HonorificTitle"].ToString();

            // The int stored just above is turned back into text for the color query.
            strSQL = TORVOLIO_DEFINE_SQL.SQL_M_Color + p_htOrganizationScope["ColorSEQNo"].ToString();
            // The color lookup also reads from the System database, not from the organization
            // databases built above.
            DataTable dtblsM_CLOLOR = TORVOLIO_DBMacro.Fill(DBMacro_DB_Index.System, strSQL, "DT_M_CLOLOR");

            // SEQNoが1件でない場合
            if (dtblsM_CLOLOR.Rows.Count != TORVOLIO_DEFINE_DB.DB_COUNT_1)
            {
                Message = "Error; TorvoLio_DBMacro_Sub ; M_Colorテーブルに該当がありません。;  SQL=" + strSQL;
                TORVOLIO_DBMacro.Log_Logging(DBMacro_DB_Index.System, TORVOLIO_DEFINE_M_Log_KindID.ERROR,
                    TORVOLIO_DEFINE_M_Log_CategoryID.PAGE_LOGIN, TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING, Message, null);
                throw new Exception(Message);
                // 色が見つかりませんでした。
            }
            else
            {
                // The ARGB values are stored as the text read from the row, with no parsing or
                // validation.
                p_htOrganizationScope["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor"] = dtblsM_CLOLOR.Rows[0]["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor"].ToString();
                p_htOrganizationScope["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor"] = dtblsM_CLOLOR.Rows[0]["ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor"].ToString();
            }
        }

        /// <summary>DBバージョンチェック</summary>
        /// <param name="TORVOLIO_DBMacro"></param>
        /// <param name="p_strDBName">DB名</param>
        /// <param name="p_strEAPDB_Version">DBのバージョン</param>
        private static void CheckDBVersion(TorvoLio_DBMacro1_0_0_0_Functions_DBState TORVOLIO_DBMacro, string p_strDBName, string p_strEAPDB_Version)
        {

            // IndexOf returns -1 when the version text is absent, which is below
            // ARRAY_POSITION_ZERO. The check passes wherever the version appears in the name. For
            // example, with the name "Weldaria_V3", version "V3" is found at 9 and passes, while
            // "V4" gives -1 and throws. A null version makes IndexOf throw ArgumentNullException.
            if (p_strDBName.IndexOf(p_strEAPDB_Version) < TORVOLIO_DEFINE_ARRAY.ARRAY_POSITION_ZERO)
            {
                // The message carries both the actual name and the expected version, so the log
                // shows the mismatch without a second lookup.
                string Message = "Error; CheckDBVersion; DBバージョンが違う ;DBName=" + p_strDBName         // 対象データベース名
                                     + "; EAPDB_Version=" + p_strEAPDB_Version;  // 期待する値
                TORVOLIO_DBMacro.Log_Logging(DBMacro_DB_Index.System, TORVOLIO_DEFINE_M_Log_KindID.ERROR, TORVOLIO_DEFINE_M_Log_CategoryID.DB_VERSION_CHECK, TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING, Message, null);
                throw new Exception(Message);
            }
        }

        /// <summary>
        /// フォルダチェック
        /// </summary>
        /// <param name="TORVOLIO_DBMacro"></param>
        /// <param name="p_strDirectory">フォルダ名</param>
        private static void CheckDirectory(TorvoLio_DBMacro1_0_0_0_Functions_DBState TORVOLIO_DBMacro, string p_strDirectory)
        {
            // Directory.Exists returns false for a missing path, and also for a null or empty path
            // or one the process cannot access. Each of these cases is logged and thrown the same
            // way.
            if (!Directory.Exists(p_strDirectory))
            {
                string Message =
                      "Error; CheckDirectory; Directoryが存在しません。M_Enviroment テーブルの設定を確認してください。 ;Directory=" + p_strDirectory;
                // The log entry uses the FILE_CHECK_FOLDER category, which keeps it separate from
                // the DB_VERSION_CHECK and PAGE_LOGIN entries written elsewhere in this class.
                TORVOLIO_DBMacro.Log_Logging(DBMacro_DB_Index.System, TORVOLIO_DEFINE_M_Log_KindID.ERROR, TORVOLIO_DEFINE_M_Log_CategoryID.FILE_CHECK_FOLDER, TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING, Message, null);
                throw new Exception(Message);
            }
        }
    }
}
