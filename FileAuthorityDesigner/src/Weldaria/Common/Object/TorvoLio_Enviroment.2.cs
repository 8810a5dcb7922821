/*
 * Builds the database connection settings and organization settings that later code reads from
 * shared Hashtables. ReadEnviromentSystemDB_FromXML makes sure a DBMacro_ConnectionInfo array is
 * stored under "DBMacro_ConnectionInfos". It fills the System slot from static getters and
 * decrypts the password. ReadEnviromentDBs_FromSystemDB must come later: it expects that array
 * already stored under the same key in the table it gets as organization scope, and it queries
 * through the System index. It reads one M_Environment row for the organization, fills the User,
 * User_Key and Weldaria slots, and checks the Weldaria DB name, five directories and one M_Color
 * row. Any failed check is logged through the System index and raised as Exception.
 */
using System;
using System.Collections;
using System.IO;

namespace Weldaria.Common.Object {
	/// <summary>
	/// TorvoLio_* 環境設定値を返す機能。
	/// </summary>
	public class TorvoLio_Enviroment {

		/// <summary>
		/// システムスコープ格納ハッシュテーブルにDB接続情報を格納する(XMLファイル使用)。
		/// </summary>
		/// <param name="p_htSystemScope">システムスコープ格納ハッシュテーブル。</param>
		/// <returns>常に、真。</returns>
		public static bool ReadEnviromentSystemDB_FromXML(Hashtable p_htSystemScope) {
			
			// DB接続構造体の添字定義（基本５添字＋システムDBを加えた６個分）
			if (p_htSystemScope["DBMacro_ConnectionInfos"] == null) {
				// The array is created only when the key is absent; an existing array is reused,
				// so slots already filled by other code are kept and only the System slot is
				// replaced below.
				p_htSystemScope["DBMacro_ConnectionInfos"] = new DBMacro_ConnectionInfo[TORVOLIO_DB_MACRO.DB_INDEX_MAXCOUNT];
			}
			// If the key holds something other than a DBMacro_ConnectionInfo array, this cast
			// throws InvalidCastException.
			DBMacro_ConnectionInfo[] RetDBMacro_ConnectionInfo = (DBMacro_ConnectionInfo[])p_htSystemScope["DBMacro_ConnectionInfos"];
			
			string DBServer       = TorvoLio_Static.Static_GetEAPDB_System_DBServer();
			string DBName         = TorvoLio_Static.Static_GetEAPDB_System_DBName();
			string DBUser         = TorvoLio_Static.Static_GetEAPDB_System_DBUser();
			string DBPass         = TorvoLio_Static.Static_GetEAPDB_System_DBPass();		
			// The connection timeout goes into the connection string; the command timeout is read
			// separately and kept on the slot itself.
			int    DBTimeoutSeconds = TorvoLio_Static.Static_GetEAPDB_System_ConnectionTimeOut();

			// パスワードを複合化
			DBPass         = TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(DBPass);

			// The string is built with the decrypted password, so the decryption above must come
			// first.
			string ConnectionString = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(DBServer,DBName,DBUser,DBPass,DBTimeoutSeconds);

			// システムＤＢ

			// 添字[ 0 ]：EAP システム系データベースのシステムスコープの DB 接続文字列格納領域
			//             コネクションを張る為に使用する
			//             管理者ログイン時には、IP アドレスのチェック、ユーザの認証、パスワードチェック
			//             保守開発者ログイン時にも、ユーザの認証、パスワードチェックのみ接続に使用する。
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.System)] = new DBMacro_ConnectionInfo();
			// The command timeout is stored per slot because it is not part of the connection
			// string.
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.System)].nCommandTimeOut   = TorvoLio_Static.Static_GetEAPDB_System_CommandTimeOut();				
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString   = ConnectionString;
			// Same server, name, user and timeout as the real string, with PASSWORDMASK in place
			// of the password, so the two strings differ only in the password part.
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString_PasswordMask = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(DBServer,DBName,DBUser,TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK,DBTimeoutSeconds);
			// Logging for the System slot uses the same database as its normal connection.
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.System)].ConnectionString_Log= ConnectionString;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.System)].nLogKind_Level=TorvoLio_Static.Static_GetEAPDB_System_LogKind_Level();
			// A server "SRV1" and name "EAP" give "SRV1/EAP"; only these two parts are stored,
			// never the user or password.
			p_htSystemScope["EAPDB_System_DBNameForInfomation"]=DBServer+"/"+DBName;

			// No false path exists; every failure in the calls above comes out as an exception
			// instead.
			return true;
		}

		/// <summary>
		/// 組織毎定義テーブルのデータよりシステムスコープ / アプリケーションスコープ格納ハッシュテーブルを格納する。
		/// </summary>
		/// <param name="p_htOrganizationScope">システムスコープ格納ハッシュテーブル</param>
		/// <param name="p_htApplicationScope">アプリケーションスコープ格納ハッシュテーブル</param>
		public static void ReadEnviromentDBs_FromSystemDB(TorvoLio_DBMacro1_0_0_0_Functions_DBState TORVOLIO_DBMacro, Hashtable p_htOrganizationScope, Hashtable p_htApplicationScope) {

			// DB接続構造体の添字定義（基本５添字＋システムDBを加えた６個分）
			DBMacro_ConnectionInfo[] RetDBMacro_ConnectionInfo = (DBMacro_ConnectionInfo[])p_htOrganizationScope["DBMacro_ConnectionInfos"];
			// The organization number is appended as text to SQL_M_Environment; if
			// ORGANIZATIONSEQNO is missing from the application scope, ToString throws
			// NullReferenceException.
			string SQL = TORVOLIO_DEFINE_SQL.SQL_M_Environment+p_htApplicationScope[TORVOLIO_DEFINE_M_Enviroment.ORGANIZATIONSEQNO].ToString();
			
			// This read goes through the System index, which is why ReadEnviromentSystemDB_FromXML
			// has to fill that slot first.
			System.Data.DataTable DT =TORVOLIO_DBMacro.Fill(DBMacro_DB_Index.System,SQL,"DT_M_ENVIROMENT");
			// Exactly one row is required; zero rows and several rows are both logged as
			// PAGE_LOGIN errors and thrown.
			if (DT.Rows.Count != TORVOLIO_DEFINE_DB.DB_COUNT_1 ) {
				string STR_eMessage ="Error; TorvoLio_DBMacro_Sub ; M_Enviromentテーブルに該当がありません。;  SQL=" + SQL;
				TORVOLIO_DBMacro.Log_Logging(DBMacro_DB_Index.System,TORVOLIO_DEFINE_M_Log_KindID.ERROR,TORVOLIO_DEFINE_M_Log_CategoryID.PAGE_LOGIN,TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING,STR_eMessage);
				throw new Exception(STR_eMessage);
			}

			// The user DB string is kept here because it serves the User and User_Key slots and is
			// also the log string of the Weldaria slot.
			string EAPDB_Connection_ConnectionString="";

			// 業務ＤＢ
			// 添字[ 1 ]：EAP 系データベースのアプリケーションスコープの DB 接続文字列格納領域
			//             コネクションを張る為に使用する
			//             ユーザログイン時には、ユーザの認証、パスワードチェックに使用する
			//             保守開発者ログイン時には、業務ＤＢを直接操作する事がある為に使用する
			//             管理者ログイン時には使用しない。
			string EAPDB_User_DBServer                         = DT.Rows[ 0 ][ "EAPDB_User_DBServer"                         ].ToString();
			// Text columns go through ToString, so a DBNull value becomes an empty string rather
			// than an error.
			string EAPDB_User_DBName                           = DT.Rows[ 0 ][ "EAPDB_User_DBName"                           ].ToString();
			string EAPDB_User_DBUser                           = DT.Rows[ 0 ][ "EAPDB_User_DBUser"                           ].ToString();
			// The stored password is RC2-decrypted the same way as the system password.
			string EAPDB_User_DBPass                           = TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(DT.Rows[ 0 ][ "EAPDB_User_DBPass" ].ToString());
			// int.Parse throws FormatException for a DBNull (empty string) or non-numeric value,
			// which stops the whole load.
			int  EAPDB_User_ConnectionTimeOut                  = int.Parse(DT.Rows[ 0 ][ "EAPDB_User_ConnectionTimeOut"                  ].ToString());
			int  EAPDB_User_CommandTimeOut                     = int.Parse(DT.Rows[ 0 ][ "EAPDB_User_CommandTimeOut"                     ].ToString());

			// Built once and shared by the User and User_Key slots below.
			EAPDB_Connection_ConnectionString = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(EAPDB_User_DBServer,EAPDB_User_DBName,EAPDB_User_DBUser,EAPDB_User_DBPass,EAPDB_User_ConnectionTimeOut);
			// （接続・コマンドの）タイムアウト値も格納		
			
			// コネクションオブジェクトの生成
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User)] = new DBMacro_ConnectionInfo();
			// The command timeout comes from its own column, apart from the connection timeout
			// inside the string.
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User)].nCommandTimeOut   = EAPDB_User_CommandTimeOut;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString   = EAPDB_Connection_ConnectionString;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString_PasswordMask = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(EAPDB_User_DBServer,EAPDB_User_DBName,EAPDB_User_DBUser,TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK,EAPDB_User_ConnectionTimeOut);
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User)].ConnectionString_Log= EAPDB_Connection_ConnectionString;
			// All three slots and the organization scope take their log level from the same
			// LogKind_Level column.
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User)].nLogKind_Level=int.Parse(DT.Rows[ 0 ][ "LogKind_Level"].ToString());
			p_htOrganizationScope["EAPDB_User_DBNameForInfomation"]=EAPDB_User_DBServer+"/"+EAPDB_User_DBName;

			// ユーザKey
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User_Key)] = new DBMacro_ConnectionInfo();
			// User_Key gets exactly the same settings as User, so either index reaches the same
			// database.
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User_Key)].nCommandTimeOut   = EAPDB_User_CommandTimeOut;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString   = EAPDB_Connection_ConnectionString;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString_PasswordMask = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(EAPDB_User_DBServer,EAPDB_User_DBName,EAPDB_User_DBUser,TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK,EAPDB_User_ConnectionTimeOut);
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User_Key)].ConnectionString_Log= EAPDB_Connection_ConnectionString;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.User_Key)].nLogKind_Level=int.Parse(DT.Rows[ 0 ][ "LogKind_Level"].ToString());
			// Also the User server and name, since User_Key points at the same database.
			p_htOrganizationScope["EAPDB_User_Key_DBNameForInfomation"]=EAPDB_User_DBServer+"/"+EAPDB_User_DBName;

			
			// Weldaria
			// 添字[ 5 ]：Weldaria アプリケーションスコープの DB 接続文字列格納領域
			//             Weldaria アプリケーションに接続するために使用する
			//             ユーザログイン時には、Weldaria アプリケーション単位の IP アドレスのチェック、ユーザの認証、パスワードチェックに使用する
			//             保守開発者ログイン時には、Weldaria アプリケーションを直接操作する事がある為に使用する
			//             管理者ログイン時には使用しない。
			string EAPDB_Weldaria_DBServer                       = DT.Rows[ 0 ][ "EAPDB_Weldaria_DBServer"                       ].ToString();
			string EAPDB_Weldaria_DBName                         = DT.Rows[ 0 ][ "EAPDB_Weldaria_DBName"                         ].ToString();
			string EAPDB_Weldaria_DBUser                         = DT.Rows[ 0 ][ "EAPDB_Weldaria_DBUser"                         ].ToString();
			// The Weldaria password is decrypted in the same way as the user password.
			string EAPDB_Weldaria_DBPass                         = TorvoLio_EncryptAndDecrypt.Static_DecryptByRC2(DT.Rows[ 0 ][ "EAPDB_Weldaria_DBPass" ].ToString());
			int EAPDB_Weldaria_ConnectionTimeOut                 = int.Parse(DT.Rows[ 0 ][ "EAPDB_Weldaria_ConnectionTimeOut"                 ].ToString());
			int EAPDB_Weldaria_CommandTimeOut                    = int.Parse(DT.Rows[ 0 ][ "EAPDB_Weldaria_CommandTimeOut"                    ].ToString());

			// The Weldaria slot gets its own server, name, user, password and timeouts, all from
			// "EAPDB_Weldaria_*" columns.
			string EAPDB_Weldaria_ConnectionString = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(EAPDB_Weldaria_DBServer,EAPDB_Weldaria_DBName,EAPDB_Weldaria_DBUser,EAPDB_Weldaria_DBPass,EAPDB_Weldaria_ConnectionTimeOut);
			// （接続・コマンドの）タイムアウト値も格納		
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.Weldaria)] = new DBMacro_ConnectionInfo();
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].nCommandTimeOut   = EAPDB_Weldaria_CommandTimeOut;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString   = EAPDB_Weldaria_ConnectionString;
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString_PasswordMask = TorvoLio_DBMacro0_0_0_0_StaticFunctions.Static_MakeConnectionStringForSQLServer(EAPDB_Weldaria_DBServer,EAPDB_Weldaria_DBName,EAPDB_Weldaria_DBUser,TORVOLIO_DEFINE_M_Enviroment.PASSWORDMASK,EAPDB_Weldaria_ConnectionTimeOut);
			// LogKind_Level is parsed again here rather than reused from the User slot; the value
			// is the same.
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].nLogKind_Level=int.Parse(DT.Rows[ 0 ][ "LogKind_Level"].ToString());
			// ログは、userdbからに変更
			RetDBMacro_ConnectionInfo[Convert.ToInt32(DBMacro_DB_Index.Weldaria)].ConnectionString_Log= EAPDB_Connection_ConnectionString;
			// Only the name is then checked against the expected version, not the server.
			p_htOrganizationScope["EAPDB_Weldaria_DBNameForInfomation"]=EAPDB_Weldaria_DBServer+"/"+EAPDB_Weldaria_DBName;

			//DBViewer で使用。DBのバージョンをチェックし、間違ったものを接続するのを防ぎます
			//Weldaria DB チェック
			CheckDBVersion(TORVOLIO_DBMacro,EAPDB_Weldaria_DBName,TorvoLio_Static.Static_GetEAPDB_Weldaria_Version());

			//特殊テーブル
			string PhysicalApplicationPath=TorvoLio_Static.Static_GetPhysicalApplicationPath();
			// The physical path is joined by plain concatenation, not Path.Combine: root "C:\app\"
			// plus "Template" gives "C:\app\Template", so separators must already be right in the
			// data.
			p_htOrganizationScope[ "FilePath_Application_Template" ]							= PhysicalApplicationPath+DT.Rows[ 0 ][ "FilePath_Application_Template"                         ].ToString();
			p_htOrganizationScope[ "FilePath_Application_Organization_Template" ]				= PhysicalApplicationPath+DT.Rows[ 0 ][ "FilePath_Application_Organization_Template"             ].ToString();
			p_htOrganizationScope[ "FilePath_Application_Organization_Temporary" ]				= PhysicalApplicationPath+DT.Rows[ 0 ][ "FilePath_Application_Organization_Temporary"            ].ToString();
			// URL paths are stored as read, without the physical application path.
			p_htOrganizationScope[ "URLPath_Organization_Image" ]								= DT.Rows[ 0 ][ "URLPath_Organization_Image"                                    ].ToString();
			// With "/img" and "logo.png" this yields "/img/logo.png"; a DBNull logo column gives a
			// value ending in "/".
			p_htOrganizationScope[ "URLPath_Organization_Image_LogoFileName" ]				= p_htOrganizationScope[ "URLPath_Organization_Image" ] +"/"+DT.Rows[ 0 ][ "URLPath_Organization_Image_LogoFileName"                     ];
			// The image data paths are not prefixed, so the table values are used as they stand.
			p_htOrganizationScope[ "FilePath_Organization_ImageData" ]						= DT.Rows[ 0 ][ "FilePath_Organization_ImageData"                               ].ToString();
			p_htOrganizationScope[ "FilePath_Organization_ImageData_Trush" ]					= DT.Rows[ 0 ][ "FilePath_Organization_ImageData_Trush"                         ].ToString();
			//特殊テーブルのディレクトリが存在するかチェックする
			CheckDirectory(TORVOLIO_DBMacro, (String)p_htOrganizationScope["FilePath_Application_Template"]);
			// The directory checks run in this order and stop at the first missing one; the later
			// directories are then not checked.
			CheckDirectory(TORVOLIO_DBMacro, (String)p_htOrganizationScope["FilePath_Application_Organization_Template"]);
			CheckDirectory(TORVOLIO_DBMacro, (String)p_htOrganizationScope["FilePath_Application_Organization_Temporary"]);
			CheckDirectory(TORVOLIO_DBMacro, (String)p_htOrganizationScope["FilePath_Organization_ImageData"]);
			// Each failure is logged under FILE_CHECK_FOLDER before it is thrown.
			CheckDirectory(TORVOLIO_DBMacro, (String)p_htOrganizationScope["FilePath_Organization_ImageData_Trush"]);

			//組織情報
			p_htOrganizationScope[ "Title" ]													= DT.Rows[ 0 ][ "Title"                                                         ].ToString();
			// Servicer_SEQNo stays a string, while SessionTimeOut, LogKind_Level and ColorSEQNo
			// are stored as boxed ints.
			p_htOrganizationScope[ "Servicer_SEQNo" ]											= DT.Rows[ 0 ][ "Servicer_SEQNo"                                                ].ToString();
			p_htOrganizationScope[ "SessionTimeOut" ]											= int.Parse(DT.Rows[ 0 ][ "SessionTimeOut"                                      ].ToString());
			p_htOrganizationScope[ "LogKind_Level" ]											= int.Parse(DT.Rows[ 0 ][ "LogKind_Level"                                       ].ToString());
			// IsUsingClipBoard is kept as the column's text, not parsed to bool.
			p_htOrganizationScope[ "IsUsingClipBoard" ]										= DT.Rows[ 0 ][ "IsUsingClipBoard"                                              ].ToString();
			// Parsed here so that a bad value fails before it is used to build the M_Color query.
			p_htOrganizationScope[ "ColorSEQNo" ]												= int.Parse(DT.Rows[ 0 ][ "ColorSEQNo"                                          ].ToString());
			p_htOrganizationScope[ "LogInUser_HonorificTitle" ]								= DT.Rows[ 0 ][ "LogInUser_HonorificTitle"                                      ].ToString();

			// 作業色情報
			SQL=TORVOLIO_DEFINE_SQL.SQL_M_Color+p_htOrganizationScope[ "ColorSEQNo" ].ToString();
			// The color row is also read through the System index and needs exactly one match, or
			// it is logged and thrown like M_Environment.
			System.Data.DataTable dtCLOLOR =TORVOLIO_DBMacro.Fill(DBMacro_DB_Index.System,SQL,"DT_M_CLOLOR");
			if (dtCLOLOR.Rows.Count != TORVOLIO_DEFINE_DB.DB_COUNT_1 ) {
				string STR_eMessage ="Error; TorvoLio_DBMacro_Sub ; M_Colorテーブルに該当がありません。;  SQL=" + SQL;
				TORVOLIO_DBMacro.Log_Logging(DBMacro_DB_Index.System,TORVOLIO_DEFINE_M_Log_KindID.ERROR,TORVOLIO_DEFINE_M_Log_CategoryID.PAGE_LOGIN,TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING,STR_eMessage);
				throw new Exception(STR_eMessage);
			}
			// The ARGB values are stored as text; turning them into colors is left to the reader
			// of the scope.
			p_htOrganizationScope[ "ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor" ]	= dtCLOLOR.Rows[ 0 ][ "ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_ForeColor" ].ToString();
			p_htOrganizationScope[ "ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor" ]	= dtCLOLOR.Rows[ 0 ][ "ARGB_Spread_Sheet_ColumnHeader_DefaultStyle_BackColor" ].ToString();

		}
		/// <summary>
		/// DBバージョンをチェックし、間違ったものを接続するのを防ぎます
		/// </summary>
		private static void CheckDBVersion(TorvoLio_DBMacro1_0_0_0_Functions_DBState TORVOLIO_DBMacro, String p_strDBName, String p_strEAPDB_Version) {
			// Passes when the version text appears anywhere in the DB name, e.g. name
			// "Weldaria_V3" with version "V3" gives index 9; IndexOf gives -1 when it is absent.
			// The comparison is case-sensitive.
			if (p_strDBName.IndexOf(p_strEAPDB_Version) < TORVOLIO_DEFINE_ARRAY.ARRAY_POSITION_ZERO ) {
				String STR_eMessage = "Error; CheckDBVersion; DBバージョンが違う ;DBName=" + p_strDBName + "; EAPDB_Version=" + p_strEAPDB_Version;
				// Logged under DB_VERSION_CHECK, so a mismatch stops
				// ReadEnviromentDBs_FromSystemDB before any file paths or organization values are
				// stored.
				TORVOLIO_DBMacro.Log_Logging( DBMacro_DB_Index.System, TORVOLIO_DEFINE_M_Log_KindID.ERROR, TORVOLIO_DEFINE_M_Log_CategoryID.DB_VERSION_CHECK, TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING, STR_eMessage);
				throw new System.Exception(STR_eMessage);
			}
		}
		/// <summary>
		/// 特殊テーブルのディレクトリが存在するかチェックする
		/// </summary>
		private static void CheckDirectory(TorvoLio_DBMacro1_0_0_0_Functions_DBState TORVOLIO_DBMacro, String p_strDirectory) {
			// Directory.Exists is also false for null or empty paths, for paths to files, and when
			// the caller cannot access the path, so all of these fail here too.
			if (!Directory.Exists(p_strDirectory)) {
				String STR_eMessage = "Error; CheckDirectory; Directoryが存在しません。M_Enviroment テーブルの設定を確認してください。 ;Directory=" + p_strDirectory;
				// The message includes the path as built, to help trace an M_Enviroment value that
				// is wrong.
				TORVOLIO_DBMacro.Log_Logging(DBMacro_DB_Index.System, TORVOLIO_DEFINE_M_Log_KindID.ERROR, TORVOLIO_DEFINE_M_Log_CategoryID.FILE_CHECK_FOLDER, TORVOLIO_DEFINE_M_Log_DETAILID.NOTHING, STR_eMessage);
				throw new System.Exception(STR_eMessage);
			}
		}
	}
}
