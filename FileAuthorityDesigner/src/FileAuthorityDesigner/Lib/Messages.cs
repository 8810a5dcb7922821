/*
 * Keeps English and Japanese message text in static tables keyed by language and numeric ID, and
 * returns text in the currently selected language. Init must run exactly once before any lookup.
 * It builds both tables, registers the screen texts and picks the language from the current
 * culture. SetMessage and SetMessages fill the tables, and Message and MessageArray read the entry
 * for the active LCID. The language can be changed later through SetCurrentCultureLCID or the LCID
 * property, and the change affects every later lookup.
 */
using System.Globalization;
using System.Collections.Generic;
using System;

namespace FileAuthorityDesigner.Lib
{
    internal static class Messages
    {
        /// <summary>
        /// The enum values are Windows LCIDs. ENUM_LCIDAPP adds DEFAULT so a caller can ask for
        /// selection based on the culture.
        /// </summary>
        public enum ENUM_LCID { JAPANESE = 1041, ENGLISH = 1033 };
        public enum ENUM_LCIDAPP { DEFAULT = 0, JAPANESE = 1041, ENGLISH = 1033, };

        private static Dictionary<ENUM_LCID, Dictionary<int, string>> s_strings = null;
        private static Dictionary<ENUM_LCID, Dictionary<int, string[]>> s_arrays = null;

        /// <summary>
        /// English until Init or a setter changes it.
        /// </summary>
        private static ENUM_LCID m_LCID = ENUM_LCID.ENGLISH;
        public static ENUM_LCID LCID
        {
            get { return m_LCID; }
            set { m_LCID = value; }
        }
        /// <summary>
        /// True once Init has built the tables; a second Init call throws.
        /// </summary>
        public static bool IsInitialized { get { return (s_strings != null); } }
        internal static Dictionary<ENUM_LCID, Dictionary<int, string>> StringTable { get { return s_strings; } }
        internal static Dictionary<ENUM_LCID, Dictionary<int, string[]>> ArrayTable { get { return s_arrays; } }

        #region Message
        public static void Init()
        {
            if (s_strings != null) { throw new Exception("Error; TorvoLio_MessageManager.Create() ; It has already been created. Do not call also twice or more."); }
            //辞書作成
            s_strings = new Dictionary<ENUM_LCID, Dictionary<int, string>>();
            s_arrays = new Dictionary<ENUM_LCID, Dictionary<int, string[]>>();

            //日本語
            s_strings[ENUM_LCID.JAPANESE] = new Dictionary<int, string>();
            s_arrays[ENUM_LCID.JAPANESE] = new Dictionary<int, string[]>();

            //英語
            s_strings[ENUM_LCID.ENGLISH] = new Dictionary<int, string>();
            s_arrays[ENUM_LCID.ENGLISH] = new Dictionary<int, string[]>();

            //初期化(画面名)
            Init_ScreenParts();

            //言語環境
            SetCurrentCultureLCID();
        }

        public static void SetCurrentCultureLCID(ENUM_LCIDAPP lcidApp = ENUM_LCIDAPP.DEFAULT)
        {
            if (lcidApp == ENUM_LCIDAPP.DEFAULT)
            {
                //現在のcultureから判断する
                LCID = (ENUM_LCID)CultureInfo.CurrentCulture.LCID;
                // The cast accepts any LCID, so every value other than 1041 is replaced by English
                // here.
                if (LCID != ENUM_LCID.JAPANESE) { LCID = ENUM_LCID.ENGLISH; }   //既定は英語
            }
            else
            {
                // An explicit choice is used as given; the two enums share numeric values, so the
                // cast maps directly.
                LCID = (ENUM_LCID)lcidApp;
            }
        }

        /// <param name="strEng">[IN] 案内の文章（Englishの場合）</param>
        /// <param name="StrJPN">[IN] 案内の文章（Japanese）</param>
        public static void SetMessage(int nMessageID, string strEng, string StrJPN)
        {
            // The indexer overwrites an existing ID, so registering the same ID twice keeps the
            // last text. Init must have created the tables first.
            s_strings[ENUM_LCID.ENGLISH][nMessageID] = strEng;
            s_strings[ENUM_LCID.JAPANESE][nMessageID] = StrJPN;
        }
        /// <param name="nMessageID">[IN] 案内の文章番号</param>
        /// <param name="strEng">[IN] 案内の文章（Englishの場合）</param>
        /// <param name="StrJPN">[IN] 案内の文章（Japanese）</param>
        public static void SetMessage_AddPrifixID(int nMessageID, string strEng, string StrJPN)
        {
            // Prefixes both texts with the ID, e.g. ID 2041 with text X becomes 2041; X.
            SetMessage(nMessageID, nMessageID + "; " + strEng, nMessageID.ToString() + "; " + StrJPN);
        }


        /// <param name="strEng">[IN] 案内の文章（Englishの場合）</param>
        /// <param name="StrJPN">[IN] 案内の文章（Japanese）</param>
        public static void SetMessages(int nMessageID, string[] strEng, string[] StrJPN)
        {
            // Dictionary.Add throws on a duplicate ID, unlike SetMessage, which overwrites.
            s_arrays[ENUM_LCID.ENGLISH].Add(nMessageID, strEng);
            s_arrays[ENUM_LCID.JAPANESE].Add(nMessageID, StrJPN);
        }

        public static string Message(int nMessageID)
        {
            // Throws KeyNotFoundException for an ID not registered in the active language, and
            // fails before Init because the tables are still null.
            return s_strings[m_LCID][nMessageID];
        }

        public static string[] MessageArray(int nMessageID)
        {
            return s_arrays[m_LCID][nMessageID];
        }
        #endregion


        /// <summary>
        /// Registers the fixed screen texts. Every ID here has both languages, so switching LCID
        /// never leaves one of these IDs without text.
        /// </summary>
        private static void Init_ScreenParts()
        {
            SetMessage(2011, "The Workbook does not exist", "ワークブックが存在しません。");
            SetMessage(2012, "Microsoft Excel Workbook (*.xlsx)|*.xlsx", "Excel ブック(*.xlsx)|*.xlsx");
            SetMessage(2013, "Save As", "名前をつけて保存");
            SetMessage(2014, "[", "[");
            SetMessage(2015, "]", "]");
            SetMessage(2016, " has saved.", "に保存しました。");
            
            SetMessage(2017, "Please execute after closing a workbook. ", "ワークブックを閉じてから実行して下さい。");
            SetMessage(2018, "Two or more workbooks cannot be displayed. ", "2つ以上のワークブックは表示できません。");
            SetMessage(2019, "Do you display a 'workbook'? ", "「ワークブック」を表示しますか？");
            SetMessage(2020, "Cautions : If you push on a [Yes] button, it will output a [user.config] file to the following folders.", "注意：「はい(Y)」ボタンを押すと、以下のフォルダーに「user.config」ﾌｧｲﾙが出力されます。");
            SetMessage(2021, "Do you display BelvoNex's site?", "BelvoNexのホームページを表示しますか？");
            
            //About
            SetMessage(2030, "Version Information", "バージョン情報");
            SetMessage(2031, "Product", "製品名");
            SetMessage(2032, "Version", "バージョン");
            SetMessage(2033, "Company", "会社名");
            
            //ユーザアカウント情報表示
            SetMessage(2040, "User Account", "ユーザアカウント情報表示");
            SetMessage(2041, "Can not get an information.", "データを取得できませんでした。");
            SetMessage(2042, "It will drill down, if a member and an affiliation group are double-clicked.", "メンバー、所属グループをダブルクリックをするとドリルダウンします。");
            SetMessage(2043, "Can not view this member.", "このメンバーを表示できません。");
            SetMessage(2044, "(Specification: Since giving all the user indication takes time.)", "（仕様:全ユーザ表示するのに時間がかかるため。）");
            SetMessage(2045, "WellKnown has no member and belonging group.", "WellKnownには、メンバー、所属グループはありません。");
            SetMessage(2046, "Type", "タイプ");
            SetMessage(2047, "Member", "メンバー");
            SetMessage(2048, "Details", "詳細");
            SetMessage(2049, "Belonging group", "所属するグループ");
            SetMessage(2050, "History", "履歴");
            SetMessage(2051, "Message", "メッセージ");

            //区分
            SetMessage(2052, "Domain or Local", "ドメイン or ローカル");
            SetMessage(2053, "Account Name(BuiltIn)", "アカウント名(BuiltIn修正)");
            SetMessage(2054, "Domain or Local", "ドメイン or ローカル");
            SetMessage(2055, "Domain", "ドメイン");
            SetMessage(2056, "Local", "ローカル");
        }
    }
}
