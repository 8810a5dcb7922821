/*
 * Path fragments and file names for locating application files: a drive root, several folder names
 * and two XML file names. Every folder entry carries its own trailing forward slash, so fragments
 * join by plain concatenation. For example, C_DrivePath + EAPDB_SystemPath +
 * EAP_System_Ver0000100_XML gives C:/EAP_System/EAP_System_Ver0000100.xml.
 */
using System;

namespace Weldaria.Common.Object
{
    public class TORVOLIO_DEFINE_ENVIROMENT
    {
        #region パス情報

        /// <summary>
        /// ドライブのルートパス
        /// </summary>
        public static readonly string C_DrivePath = @"C:/";

        /// <summary>
        /// アプリケーション起動環境情報を格納するフォルダ名
        /// </summary>
        public static readonly string EAPDB_SystemPath = @"EAP_System/";

        /// <summary>
        /// 各希望者のファイルを保管する親フォルダ名
        /// </summary>
        public static readonly string PrivatePath = @"Private/";

        /// <summary>
        /// 学校職員以外が使用する共有フォルダ用の親フォルダ名
        /// </summary>
        public static readonly string PublicPath = @"Public/";

        /// <summary>
        /// アプリケーション起動環境情報を格納するフォルダ名
        /// </summary>
        public static readonly string EnviromentPath = @"Enviroment/";

        /// <summary>
        /// ログを格納するフォルダ名
        /// </summary>
        public static readonly string LogPath = @"Log/";


        #endregion


        #region ファイル名

        /// <summary>
        /// アプリケーション起動環境情報のファイル名
        /// </summary>
        public static readonly string EAP_Program_Ver0000100_XML = @"EAP_Program_Ver0000100.xml";

        /// <summary>
        /// アプリケーション起動環境情報のファイル名
        /// </summary>
        public static readonly string EAP_System_Ver0000100_XML = @"EAP_System_Ver0000100.xml";

        #endregion

        /// <summary>
        /// Every member is static, so an instance created here carries no state of its own.
        /// </summary>
        public TORVOLIO_DEFINE_ENVIROMENT()
        {
        }
    }
}
