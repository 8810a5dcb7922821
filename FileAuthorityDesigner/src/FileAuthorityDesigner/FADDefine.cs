/*
 * Builds the program's English and Japanese message table and gives names to some of its ids.
 * Init_Dic hands each message to Lib.Messages as an id, an English text and a Japanese text.
 * Nearly every call uses SetMessage; one id goes through SetMessage_AddPrifixID, and two ids pass
 * parallel string arrays through SetMessages. The public static int fields name ids that other
 * code refers to, plus header row indexes of the output sheets. Many texts are halves or {n}
 * templates that are completed later with a value, so the English and Japanese of one id must keep
 * the same placeholders and the same role in the joined sentence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Holds the numeric ids that name entries of the English/Japanese message table, and Init_Dic,
    /// which fills that table. Each named constant carries its own value in its name
    /// (MESSAGE_0000000041_... is 41), so a changed value must also change the name, or the two
    /// will disagree.
    /// </summary>
    class FADDefine
    {
        /// <summary>
        /// Menu caption ids for batch mode. These are plain static fields, not const, so C# does
        /// not accept them as switch case labels or attribute arguments; code that needs a constant
        /// expression must write the literal number. Init_Dic passes each field to SetMessage in
        /// place of the literal, so registration and lookup both go through the same field.
        /// </summary>
        public static int MESSAGE_0000000041_Menu_Batch_Execute = 41;
        /// <summary>
        /// Clear, open, save and apply of the batch settings file. The English and Japanese
        /// captions carry the same access-key letters, C, O, S and A, so the menu keys stay the
        /// same when the language changes.
        /// </summary>
        public static int MESSAGE_0000000043_Menu_Batch_Clear = 43;
        public static int MESSAGE_0000000044_Menu_Batch_OpenXML = 44;
        public static int MESSAGE_0000000045_Menu_Batch_SaveXML = 45;
        public static int MESSAGE_0000000046_Menu_Batch_Apply = 46;
        /// <summary>
        /// 59 is the menu caption with access key L. 60 and 1301 have the same Japanese text, LDAP
        /// パスワード登録, under two different ids, so changing that wording means changing both.
        /// </summary>
        public static int MESSAGE_0000000059_Menu_LDAP_Password = 59;
        public static int MESSAGE_0000000060_Menu_LDAP_Password_Register = 60;

        /// <summary>
        /// The Cancel caption, shared through a field. 10239 and 10374 register the same two words
        /// under their own ids, so a wording change made here does not reach them.
        /// </summary>
        public static int MESSAGE_0000000402_CANCEL = 402;

        /// <summary>
        /// Its English and Japanese texts send the user to the 'Menu/LDAP Password' entry, whose
        /// caption is id 59, so renaming that menu means changing this text as well.
        /// </summary>
        public static int MESSAGE_0000001007_Error_CannotADSearch = 1007;

        /// <summary>
        /// Captions of the reverse-lookup option and of its inherited variant. The matching
        /// command-line switches /reverse and /reverseinherited appear in help entry 1246, and
        /// renaming a caption here leaves those switch names unchanged.
        /// </summary>
        public static int MESSAGE_0000010090_ReverseLookup = 10090;
        public static int MESSAGE_0000010110_ReverseLookupInherited = 10110;
 
        /// <summary>
        /// This OK reads the same in both languages. 301 registers a separate OK whose Japanese is
        /// 確定, so the two ids cannot stand in for each other.
        /// </summary>
        public static int MESSAGE_0000001009_OK = 1009;
        /// <summary>
        /// 1055 captions the user list. 21 and 1075 are further user-list captions under their own
        /// ids, and only 21 carries the access key U.
        /// </summary>
        public static int MESSAGE_0000001055_UserList = 1055;

        /// <summary>
        /// Texts of the LDAP password dialog: the title, the test-connect button, the two test
        /// results and the description. 1303 and 1304 describe the same test and differ only in
        /// success or failure, so one of the two is shown for a given outcome.
        /// </summary>
        public static int MESSAGE_0000001301_LDAPPassword_Title = 1301;
        /// <summary>
        /// Confirmation shown when closing while work is still running.
        /// </summary>
        public static int MESSAGE_0000001302_LDAPPassword_TestConnect = 1302;
        public static int MESSAGE_0000001303_LDAPPassword_TestConnect_OK = 1303;
        public static int MESSAGE_0000001304_LDAPPassword_TestConnect_NG = 1304;
        public static int MESSAGE_0000001305_LDAPPassword_Description = 1305;

        // Header rows of the output and user-matrix sheets: server and NetBIOS name at the top,
        // then per account column its sort order, group-or-user name and full name.
        public static int ROW_0_STR_SERVERNAME = 0;
        /// <summary>
        /// Rows 2 to 4 have no field here. Like the message ids, each name contains its row number,
        /// so moving a row also means renaming the field.
        /// </summary>
        public static int ROW_1_TORVOLIO_NETBIOSNAME = 1;
        public static int ROW_5_GROUP_NAME = 5;
        public static int ROW_6_USER_NAME = 6;
        public static int ROW_7_TORVOLIO_FULLNAME = 7;



        /// <summary>
        /// Registers every message as an id with an English text and a Japanese text. Ids here are
        /// not in numeric order, and gaps are left between groups, so a new message needs an id
        /// that no other call in this method already uses.
        /// </summary>
        public static void Init_Dic()
        {
			// Batch-mode menu captions. These ids are also referenced by name through the
			// constants above.
			Lib.Messages.SetMessage(10, "Output", "出力");
			// 10 and 11 open the table as plain captions. 10 and 401 register the same Output/出力
			// pair under two ids; each stays a separate entry, so a wording change has to be made
			// in both.
			Lib.Messages.SetMessage(11, "Authority", "権限");

			// "&" marks the Windows Forms menu access key, the letter after it. Japanese keeps the
			// Latin letter in parentheses so the same key works in both languages.
			Lib.Messages.SetMessage(12, "File(&F)", "ファイル(&F)");
			// Each English caption keeps its access key inside the parentheses, and the key need
			// not be the first letter. In End(&X) the key is X, and the Japanese 終了(&X) uses the
			// same X.
			Lib.Messages.SetMessage(13, "End(&X)", "終了(&X)");
			Lib.Messages.SetMessage(14, "View(&V)", "表示(&V)");
			Lib.Messages.SetMessage(15, "Refresh(&R)", "最新の情報に更新(&R)");
			Lib.Messages.SetMessage(16, "License(&L)", "ライセンス(&L)");
			Lib.Messages.SetMessage(17, "Register Licence Key (&R)", "ライセンスキー登録(&R)");
			Lib.Messages.SetMessage(18, "Network(&N)", "ネットワーク(&N)");
			Lib.Messages.SetMessage(19, "Connect(&C)", "接続(&C)");

			Lib.Messages.SetMessage(20, "Disconnect(&D)", "切断(&D)");
			Lib.Messages.SetMessage(21, "UserList(&U)", "ユーザ一覧(&U)");
			Lib.Messages.SetMessage(22, "Output UserList(&O)", "ユーザ一覧出力(&O)");
			Lib.Messages.SetMessage(23, "Help(&H)", "ヘルプ(&H)");
			Lib.Messages.SetMessage(24, "About FAD(&A)", "バージョン情報(&A)");
			Lib.Messages.SetMessage(25, "Read Me(Txt)(&R)", "Read Me (Txt)(&R)");
			Lib.Messages.SetMessage(26, "Operations Manual(&M)", "操作マニュアル(&M)");
			Lib.Messages.SetMessage(27, "Software License Terms and Conditions(&L)", "ライセンス規約(&L)");

			Lib.Messages.SetMessage(28, "Tool(&T)", "ツール(&T)");
			// The Language menu. 30 and 31 use J and E as keys, and their Japanese names each
			// language in Japanese, so in Japanese mode the items read 日本語 and 英語.
			Lib.Messages.SetMessage(29, "Language(&L)", "言語(&L)");
			Lib.Messages.SetMessage(30, "Japanese(&J)", "日本語(&J)");
			Lib.Messages.SetMessage(31, "English(&E)", "英語(&E)");

			// 32 is the confirmation for closing while work is still running. Its English is
			// broken into two lines with \r\n while the Japanese stays on one line, so the dialog
			// layout differs between the languages.
			Lib.Messages.SetMessage(32, "It is under processing now.\r\nWould you like to end processing compulsorily?", "処理中ですが強制的に処理を終了しますか？");
			// 33 and 34 ask before opening a web page in the browser. The Japanese of 34 splits
			// its question over two lines with \r\n, while the English keeps one line.
			Lib.Messages.SetMessage(33, "Do you open the Operations Manual (web) in your browser?", "操作マニュアル（Web 版）をブラウザーで表示しますか？");
			Lib.Messages.SetMessage(34, "Do you display BelvoNex's site to display the 'Software License Terms and Conditions'? ", "「ライセンス規約」の表示のために\r\nサンプルソフトのホームページを表示しますか？");

			Lib.Messages.SetMessage(35, "Default(&D)", "デフォルト(&D)");
			Lib.Messages.SetMessage(36, "Address", "アドレス");

			// 37 to 40 make up the purchase notice: a heading, a pointer sentence, an entry with
			// both texts empty, and a web address. 40 holds the same address in both languages, so
			// the link target does not follow the language choice.
			Lib.Messages.SetMessage(37, "How to Purchase", "購入方法");
			Lib.Messages.SetMessage(38, "How to Buy , please see here", "購入方法はこちらを参照ください");
			Lib.Messages.SetMessage(39, "", "");
			Lib.Messages.SetMessage(40, "https://www.vendor.example/fad/pricing.html", "https://www.vendor.example/fad/pricing.html");

			Lib.Messages.SetMessage(MESSAGE_0000000041_Menu_Batch_Execute, "Batch(&B)", "バッチ処理(&B)");

			Lib.Messages.SetMessage(MESSAGE_0000000043_Menu_Batch_Clear, "Setting data clear(&C)", "設定データクリア(&C)");
			Lib.Messages.SetMessage(MESSAGE_0000000044_Menu_Batch_OpenXML, "Open setting file(&O)", "設定ファイルを開く(&O)");
			Lib.Messages.SetMessage(MESSAGE_0000000045_Menu_Batch_SaveXML, "Save setting file(&S)", "設定ファイルを保存(&S)");
			Lib.Messages.SetMessage(MESSAGE_0000000046_Menu_Batch_Apply, "Apply(&A)", "適用(&A)");

			// 47 is the batch-mode banner with dashes on each side; 49 and 50 name the two modes,
			// normal and batch, next to each other.
			Lib.Messages.SetMessage(47, "- Batch mode -", "- バッチモード -");
			// This is a file-dialog filter: description|pattern pairs joined by "|". Each
			// translation must keep the same number of "|"-separated pieces and the same patterns,
			// or the dialog rejects the filter.
			Lib.Messages.SetMessage(48, "XML files(*.xml)|*.xml|All files(*.*)|*.*", "XMLファイル(*.xml)|*.xml|すべてのファイル(*.*)|*.*");
			Lib.Messages.SetMessage(49, "Nornal Mode", "通常モード");
			Lib.Messages.SetMessage(50, "Batch Mode", "バッチモード");

			// 51 reverses 17: 17 registers a license key and 51 removes it. 10019 is the question
			// asked before removal.
			Lib.Messages.SetMessage(51, "Remove Licence Key (&R)", "ライセンス解除(&R)");

			// 52 asks before closing while batch edits are unsaved, and 53 says there is nothing
			// to save. The Japanese of 53 adds 保存する (to save), which the English leaves unstated.
			Lib.Messages.SetMessage(52, "There are editing data for a batch.\r\nWould you like to end?", "バッチ用の編集中データが存在しますが、終了してもよろしいですか？");
			Lib.Messages.SetMessage(53, "There are not any editing data for a batch.", "保存するバッチ用の編集中データはありません。");

			// 54 to 58 are option captions without access keys. 10556 names the Japanese of 28 and
			// 58, 「ツール」>「イベントログ(テキスト)」, as the switch that turns change recording on, so renaming
			// either caption means changing 10556 as well.
			Lib.Messages.SetMessage(54, "Coloring of inheritance", "継承状態を色分けする");
			Lib.Messages.SetMessage(55, "Prefetch of folder", "フォルダー先読み");
			Lib.Messages.SetMessage(56, "Owner Setting and Display", "所有権設定・表示");
			Lib.Messages.SetMessage(57, "Event Log", "イベントログ");
			// The window title and the tree roots.
			Lib.Messages.SetMessage(58, "Event Log(Text)", "イベントログ(テキスト)");

			Lib.Messages.SetMessage(MESSAGE_0000000059_Menu_LDAP_Password, "LDAP Password(&L)", "LDAP パスワード(&L)");
			Lib.Messages.SetMessage(MESSAGE_0000000060_Menu_LDAP_Password_Register, "Register LDAP Password", "LDAP パスワード登録");

			// 100 is the full product caption, 419 the short name and 1100 the maker line; each is
			// registered under its own id.
			Lib.Messages.SetMessage(100, "FAD - File Authority Designer", "FAD - ファイル権限デザイナー");
			Lib.Messages.SetMessage(101, "My Computer", "マイ コンピュータ");
			Lib.Messages.SetMessage(102, "My Network", "マイ ネットワーク");
			// The permission editor's buttons and column headers.
			Lib.Messages.SetMessage(301, "OK", "確定");
			Lib.Messages.SetMessage(302, "Reload", "再読込");
			Lib.Messages.SetMessage(303, "Replace (child objects)", "置換(子オブジェクト)");
			Lib.Messages.SetMessage(304, "Add Row", "行追加");
			Lib.Messages.SetMessage(305, "Delete Row", "行削除");
			Lib.Messages.SetMessage(306, "Inherited the Authority", "権限の継承");
			Lib.Messages.SetMessage(307, "Advanced", "詳細");
			Lib.Messages.SetMessage(308, "Access Roles", "アクセスロール行");
			Lib.Messages.SetMessage(309, "Inherited from parent", "親から継承");
			// The Japanese header 310 is split over two lines with \r\n and puts アクセス after
			// コントロールタイプ, so it fills two rows of a header. 1056 registers a one-line form of the
			// same label.
			Lib.Messages.SetMessage(310, "Access Control Type", "コントロールタイプ\r\nアクセス");
			Lib.Messages.SetMessage(311, "Allow", "許可");
			Lib.Messages.SetMessage(312, "Deny", "不許可");
			Lib.Messages.SetMessage(313, "Group or user", "グループ/ユーザ");
			// 314 and 315 are two account-name columns, the original and the one with the BuiltIn
			// correction. The Japanese of each breaks before its parenthesis, so the header wraps
			// at that point.
			Lib.Messages.SetMessage(314, "Account Name(Original)", "アカウント名\r\n(オリジナル)");
			Lib.Messages.SetMessage(315, "Account Name(BuiltIn)", "アカウント名\r\n(BuiltIn修正)");
			Lib.Messages.SetMessage(316, "Account Name", "アカウント名");
			Lib.Messages.SetMessage(317, "Inheritance", "継承フラグ");
			Lib.Messages.SetMessage(318, "Inheritance range", "継承範囲フラグ");
			Lib.Messages.SetMessage(319, "Apply To", "適用範囲");
			// 320 is one long English sentence, while its Japanese is broken into five short lines
			// by \r\n. That suits a narrow header cell, but the English has no breaks at all.
			Lib.Messages.SetMessage(320, "Apply these permission to objects and/or containers within this container only", "これらのアクセス許可\r\nを、このコンテナの中\r\nにあるオブジェクトや\r\nコンテナのみに\r\n適用する");
			// 321 to 324 are the four generic access rights. 1118, 1120 and 10487 tell the user
			// that rights of this kind are handled separately from the standard ones.
			Lib.Messages.SetMessage(321, "GENERIC_ALL", "全て(汎用権限)");
			Lib.Messages.SetMessage(322, "GENERIC_EXECUTE", "実行(汎用権限)");
			Lib.Messages.SetMessage(323, "GENERIC_WRITE", "書き込み(汎用権限)");
			Lib.Messages.SetMessage(324, "GENERIC_READ", "読み込み（汎用権限）");

			// 325 to 330 are the six simple permission names, from Full Control to Special
			// Permissions. 10254 to 10260 hold a second set that adds List folder contents and
			// words some Japanese differently, such as フル コントロール with a space, so the two sets are
			// not one list.
			Lib.Messages.SetMessage(325, "Full Control", "フルコントロール");
			Lib.Messages.SetMessage(326, "Modify", "変更");
			Lib.Messages.SetMessage(327, "Read & Execute", "読み取り/実行");
			Lib.Messages.SetMessage(328, "Read", "読み取り");
			Lib.Messages.SetMessage(329, "Write", "書き込み");
			Lib.Messages.SetMessage(330, "Special Permissions", "特殊なアクセス許可");

			// When an English name has two halves joined by '/', the Japanese puts the second half
			// on the first line and the first half, with its slash, on the second. For example,
			// 331 shows ファイル実行 above フォルダースキャン/. 339, 341 and 342 are split into two lines without
			// a slash.
			Lib.Messages.SetMessage(331, "Traverse Folder / Execute File", "ファイル実行\r\nフォルダースキャン/");
			Lib.Messages.SetMessage(332, "List Folder / Read Data", "データ読み取り\r\nフォルダー一覧/");
			Lib.Messages.SetMessage(333, "Read Attributes", "属性の読み取り");
			Lib.Messages.SetMessage(334, "Read Extended Attributes", "拡張属性の読み取り");
			Lib.Messages.SetMessage(335, "Create File / Write Data", "データ書き込み\r\nファイルの作成/");
			Lib.Messages.SetMessage(336, "Create Folders / Append Data", "データ追加\r\nフォルダーの作成/");
			Lib.Messages.SetMessage(337, "Write Attributes", "属性の書き込み");
			Lib.Messages.SetMessage(338, "Write Extended Attributes", "拡張属性の書き込み");
			Lib.Messages.SetMessage(339, "Delete Subfolders and Files", "ファイルの削除\r\nサブフォルダと");
			Lib.Messages.SetMessage(340, "Delete", "削除");
			Lib.Messages.SetMessage(341, "Read Permissions", "読み取り\r\nアクセス許可の");
			Lib.Messages.SetMessage(342, "Change Permissions", "変更\r\nアクセス許可の");
			Lib.Messages.SetMessage(343, "Take Ownership", "所有権の取得");

			// 344 asks whether to close after the network connection information could not be
			// written. 345 and 346 are labels that end with '= ' in English and '=' in Japanese,
			// so a path or an error text is appended right after them.
			Lib.Messages.SetMessage(344, "Do you close this, although an error occurred when writing of 'Network Connection Information'? ", "「ネットワーク接続情報」の書き込み時にエラーになりましたが終了しますか？");
			Lib.Messages.SetMessage(345, "Place of the file = ", "ファイルの場所=");
			Lib.Messages.SetMessage(346, "Error contents = ", "エラー内容=");
			// 348, 349 and 352 each open a parenthesis and end with '= ', so that a computer name,
			// server name or path is appended.
			Lib.Messages.SetMessage(347, "The share folder of this computer is under search.", "このコンピュータのシェアフォルダーは検索中です。");
			Lib.Messages.SetMessage(348, "(Computer name = ", "(コンピュータ名=");
			Lib.Messages.SetMessage(349, "Server could not be found.(Server name = ", "サーバがみつかりませんでした。(サーバー名=");
			Lib.Messages.SetMessage(350, "Please choose the sharing authority that you want to delete.", "削除したい共有権限を選択してください。");
			Lib.Messages.SetMessage(351, "Directory cannot be read.", "ディレクトリーが読み込めません。");
			Lib.Messages.SetMessage(352, "(Path = ", "(場所=");
			// 353 reports a thread timeout. 1019 to 1026 hold the longer texts of the
			// search-timeout progress.
			Lib.Messages.SetMessage(353, "Process timed out by thread.", "スレッド処理でタイムオーバしました。");
			Lib.Messages.SetMessage(354, "Name", "名前");
			Lib.Messages.SetMessage(355, "Size", "サイズ");
			Lib.Messages.SetMessage(356, "Date Created", "作成日時");
			Lib.Messages.SetMessage(357, "Date Modified", "更新日時");
			// 358 explains that the gray cells are read-only. 359 is a request to override, like
			// the ids from 1011 onward, but it carries no method name in front.
			Lib.Messages.SetMessage(358, "Cannot edit it.(Grayzone is the read-only.)", "編集できません(灰色の場所は読取りのみです)");
			Lib.Messages.SetMessage(359, "Please override without exception.", "かならずoverrideしてください。");
			// 360 and 362 head lists of accounts that were not added: in the first for a stated
			// cause, in the second because the account is already listed. 361 is the 'Reason: '
			// label that goes before that cause.
			Lib.Messages.SetMessage(360, "The following NTAccount were not added.", "以下のNTAccountが追加されませんでした。");
			Lib.Messages.SetMessage(361, "Reason: ", "理由：");
			Lib.Messages.SetMessage(362, "The following NTAccount were not added because the authority already exists in the list.", "以下のNTAccountが既に権限一覧に存在するため追加されませんでした。");
			Lib.Messages.SetMessage(363, "Do you refresh?", "再読み込みしますか？");
			Lib.Messages.SetMessage(364, "Please select a folder.", "どこかのフォルダーを選択して下さい。");
			// 365 needs a name next to it. The English ends with 'from ', so the source comes
			// after it. The Japanese begins with から, which attaches to the word before it, so in
			// Japanese the same source comes first.
			Lib.Messages.SetMessage(365, "Could not get the information from ", "からデータを取得できませんでした。");

			// 366 says the access rules were out of order and are being rearranged, and that the
			// change takes effect only after the confirm button. The Japanese calls that button
			// 確定, the Japanese caption of 301, so renaming 301 means changing this text too.
			Lib.Messages.SetMessage(366, "The turn of permission of access is not right. An access permit is put in order correctly and changed. \r\nIt is not reflected unless it pushes a determination button. ", "「アクセスの許可の順番が正しくありません。アクセス許可を正しく並べ変えます」\r\n確定ボタンを押さないと反映されません。");

			Lib.Messages.SetMessage(367, "DisplayName ", "表示名称");


			// 368 to 373 belong to taking ownership. 371 warns that taking ownership grants no
			// access rights, and 1267 to 1273 list the accounts that can be made owner.
			Lib.Messages.SetMessage(368, "TakeOwner", "所有権");
			Lib.Messages.SetMessage(369, "Take Owner", "所有権の取得");
			Lib.Messages.SetMessage(370, "Do you want to take owner?", "所有権を取得しますか。");
			Lib.Messages.SetMessage(371, "*Access rights are not granted.", "※アクセス権は付与されません。");
			Lib.Messages.SetMessage(372, "target : ", "対象 : ");
			Lib.Messages.SetMessage(373, "Target is not selected.", "ターゲットが選択されていません。");

			// 374 marks an entry that is being edited. Its Japanese starts with a check-mark
			// character that the English does not have.
			Lib.Messages.SetMessage(374, "Editing", "✔編集中");


            // 401 to 441 are texts of the output page, its progress and its errors. 402 is also
            // reachable through MESSAGE_0000000402_CANCEL.
            Lib.Messages.SetMessage(401, "Output", "出力");
            Lib.Messages.SetMessage(MESSAGE_0000000402_CANCEL, "Cancel", "キャンセル");
            Lib.Messages.SetMessage(403, "Save", "保存");
            Lib.Messages.SetMessage(404, "Show Workbook", "ワークブック表示");
            Lib.Messages.SetMessage(405, "Output files", "ファイル出力");
            Lib.Messages.SetMessage(406, "B. Output Tree", "B. ツリー階層");
            Lib.Messages.SetMessage(407, "D. Timestamp", "D. タイムスタンプ");
            // 408 reads 'Output Size' in English, but the Japanese says size plus file count,
            // which matches tooltip 10467 (size and number of files).
            Lib.Messages.SetMessage(408, "E. Output Size", "E. サイズ+ファイル数");
            Lib.Messages.SetMessage(409, "F. Authority", "F. 権限情報");
            // 410 sorts the account columns. 421 is its failure text, and 439 offers to sort
            // anyway after a cancel.
            Lib.Messages.SetMessage(410, "Sort(Account)", "ソート(アカウント)");
            Lib.Messages.SetMessage(411, "UserMatrix", "ユーザマトリックス");
            Lib.Messages.SetMessage(412, "Share Folder", "共有フォルダー");
            // 413 captions the maximum tree level. Its range, 1 to 9999, appears in help entry
            // 1247, and tooltip 10474 shows that the target folder counts as level 1.
            Lib.Messages.SetMessage(413, "Max level", "出力階層上限");
            Lib.Messages.SetMessage(414, "Whole", "全般");
            // 415 and 416 are two halves joined around a row count. In Japanese the count sits
            // inside 「」, giving 権限出力は「N」行に制限されます。, so the two halves must change together.
            Lib.Messages.SetMessage(415, "Output Authority Information restrict to 「", "権限出力は「");
            Lib.Messages.SetMessage(416, "」 lines. ", "」行に制限されます。");
            // 417 begins with a space in English and directly with が in Japanese, so in both
            // languages the name of the unselected item is placed in front of it.
            Lib.Messages.SetMessage(417, " is not chosen, so it cannot check.", "が選択されていないとチェックできません。");
            Lib.Messages.SetMessage(418, "Please select a Folder.", "フォルダーを選択して下さい。");
            Lib.Messages.SetMessage(419, "FAD", "FAD");
            // The value is a workbook file name that differs per language, so the active language
            // decides which file is used, not only what the user reads.
            Lib.Messages.SetMessage(420, "FileAuthorityOutput_en.xlsx", "FileAuthorityOutput_ja.xlsx");
			// 421, 424, 427 and 428 end with '; ' so that a detail can follow on the same line.
			Lib.Messages.SetMessage(421, "Sorting failed.; ", "ソートに失敗しました。; ");

			// 422 and 423 describe the two sources of share information: all shares of the local
			// PC, or the network share that is currently selected.
			Lib.Messages.SetMessage(422, "Share Folder Information(All Local PC share information)", "共有フォルダー情報(全ローカルPC共有情報)");
			Lib.Messages.SetMessage(423, "Share Folder Information(Selected network share information)", "共有フォルダー情報(選択されているネットワーク共有情報)");
			Lib.Messages.SetMessage(424, "Under network share information acquisition; ", "ネットワーク共有情報取得中; ");
			Lib.Messages.SetMessage(425, "There is not Authority Information.", "権限情報が１件もありません。");
			Lib.Messages.SetMessage(426, "Error; Cannot get UserName.", "Error; ユーザ名が取得できませんでした。");
			Lib.Messages.SetMessage(427, "Under File List acquisition; ", "ファイル一覧取得中; ");
			Lib.Messages.SetMessage(428, "Under Folder List acquisition; ", "フォルダー一覧取得中; ");
			// 429 to 435 are error prefixes that contain 'Error;' in both languages, so a search
			// for that word finds them whichever language was active.
			Lib.Messages.SetMessage(429, "Error; Pretreatment（Output Fullpath, TreeLevel）:", "Error; 前処理（フルパス、ツリーレベル出力）:");
			Lib.Messages.SetMessage(430, "Error; Output FileName, Extension;", "Error; ファイル名,拡張子 出力;");
			Lib.Messages.SetMessage(431, "Error; Output TreeLevel;", "Error; TreeLevel 出力;");
			Lib.Messages.SetMessage(432, "[Error; Authority Details(", "[Error; 権限明細(");
			// This is the closing half after 432's "(". In Japanese it also starts an
			// IdentityReference= label, so more text is expected to follow.
			Lib.Messages.SetMessage(433, ");", "):IdentityReference=");
			Lib.Messages.SetMessage(434, "Error; Authority;", "Error; 権限;");
			Lib.Messages.SetMessage(435, "Error; Output Time Stamp & File Size;", "Error; Time Stamp & File Size出力;");
			// 436 ends with '(Count=' and the count follows it.
			Lib.Messages.SetMessage(436, "Exceeded the max line which can be outputted.(Count=", "出力できる最大行を上回りました。(件数=");
			// 437 and 438 surround a number. For 3 the English reads 'It completed by 3 times.'
			// and the Japanese '作業は 3 回で完了しました。'.
			Lib.Messages.SetMessage(437, "It completed by ", "作業は ");
			Lib.Messages.SetMessage(438, " times.", " 回で完了しました。");
			// 439 follows a cancel and offers to run the sort anyway; 440 is the plain cancel
			// notice.
			Lib.Messages.SetMessage(439, "Has been canceled, do you want to sort of the following?", "キャンセルされましたが、以下のソートをしますか？");
			Lib.Messages.SetMessage(440, "It canceled.", "キャンセルされました。");
			Lib.Messages.SetMessage(441, "Hyperlink failed.", "ハイパーリンクに失敗しました。 ");


			// The Japanese text names internal methods and ends with "=", so the account name is
			// appended directly after it.
			Lib.Messages.SetMessage(442, "Data was not able to be acquired from over there.", "Error; ThreadPoolDisplayGroupOrUser_Sub; GetNTAccountPropertyByNTAccountからデータを取得できませんでした。;strNTAccount_LongName_Fixed=");

			// 443 matches 442 except that its Japanese names the _Cache variant of the lookup. In
			// Japanese the text therefore shows which of the two lookups failed, while both
			// English texts read the same.
			Lib.Messages.SetMessage(443, "Data was not able to be acquired from over there.", "Error; ThreadPoolDisplayGroupOrUser_Sub; GetNTAccountPropertyByNTAccount_Cacheからデータを取得できませんでした。;strNTAccount_LongName_Fixed=");


			Lib.Messages.SetMessage(444,
				"Only members of the Administrators or Account Operators local group, or those with Print or Server Operator group membership, can show the share information.", 
				"①「Administrators または Account Operators ローカルグループのメンバ、あるいは Communication Operators、Print Operators、Server Operators のいずれかのグループのメンバだけが共有情報を参照できます。」②「 Windows XP, Vista等の簡易ネットワーク共有の場合は権限が表示できません。」");

			// 450 takes one placeholder. For a name X it shows '[X] was not found.' in English and
			// '[X]が見つかりませんでした。' in Japanese; the brackets belong to the text in both languages.
			Lib.Messages.SetMessage(450, "[{0}] was not found.", "[{0}]が見つかりませんでした。");

            // 1001 to 1005 are diagnostic texts that end with ' = ' so that the failing value
            // follows. 1003 and 1005 start with ';' and read as continuations of 1002 and 1004,
            // each adding a second value on the same line.
            Lib.Messages.SetMessage(1001, "Error:cannot get value ; FindAccessRuleMappingFromAutholityColumnIndex nColumn = ",
                "Error; FindAccessRuleMappingFromAutholityColumnIndexで値が取得できませんでした。nColumn = ");
            Lib.Messages.SetMessage(1002, "Error:cannot get value ; GetItemApplyOnto_FromIndex nApplyOntoIndex = ",
                "Error; GetItemApplyOnto_FromIndexで値が取得できませんでした。nApplyOntoIndex = ");
            Lib.Messages.SetMessage(1003, ";IsApplythesePermissionsToObjects = ",
                ";IsApplythesePermissionsToObjects = ");
            Lib.Messages.SetMessage(1004, "Error:cannot get value ; GetItemApplyOnto_FromFlags inheritanceFlags = ",
                "Error; GetItemApplyOnto_FromFlagsで値が取得できませんでした。inheritanceFlags = ");
            Lib.Messages.SetMessage(1005, "; propagationFlags = ", "; propagationFlags = ");

			// The Japanese of 1006 names the row-adding method and the cached lookup, and again
			// ends with '=' so the account name follows. The English is the same general sentence
			// as 442 and 443.
			Lib.Messages.SetMessage(1006,"Data was not able to be acquired from over there.", "Error; DGV_AddRow; TorvoLio_DirectoryFindOneEx.GetNTAccountProperty_Cacheからデータを取得できませんでした。;strNTAccount_LongName_Fixed=");

			// This id goes through SetMessage_AddPrifixID rather than SetMessage, so it is
			// registered differently from its neighbours. Moving it to plain SetMessage changes
			// that.
			Lib.Messages.SetMessage_AddPrifixID(MESSAGE_0000001007_Error_CannotADSearch,
				"Error = Cannot AD Search. (Register the authentication for the target domain in 'Menu/LDAP Password'.)",
				"Error; ADを検索できませんでした。('Menu/LDAP Password'に対象ドメインの認証を登録してください。)");

			// 1008 is the Security caption and 1010 the Copy caption. 1111 refers to Copy in its
			// English and to [コピー] in its Japanese, which matches 1010.
			Lib.Messages.SetMessage(1008, "Security", "セキュリティ");

            Lib.Messages.SetMessage(MESSAGE_0000001009_OK, "OK", "OK");

			Lib.Messages.SetMessage(1010, "Copy", "コピー");
			// 1011 to 1015 and 1027 to 1029 each begin with a method or block name and a ';' and
			// then ask for an override. The Japanese keeps the name in Latin letters, so both
			// languages show the same identifier.
			Lib.Messages.SetMessage(1011, "GetThreadParm; Please override without exception.", "GetThreadParm; 必ずoverrideしてください。");
			Lib.Messages.SetMessage(1012, "ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow; Please override without exception.", "ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow; 必ずoverrideしてください。");
			Lib.Messages.SetMessage(1013, "ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn; Please override without exception.", "ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn; 必ずoverrideしてください。");
			Lib.Messages.SetMessage(1014, "CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow; Please override without exception.", "CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow; 必ずoverrideしてください。");
			Lib.Messages.SetMessage(1015, "CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn; Please override without exception.", "CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn; 必ずoverrideしてください。");
			Lib.Messages.SetMessage(1017, "Account(Sort order, Group/UserName)", "アカウント(ソート順位,グループ/ユーザ名称)");
			Lib.Messages.SetMessage(1018, "Under Closing Checking", "終了確認中");

            // 1019 to 1026 make up the search-progress text from pieces and numbers. In English
            // 1019 puts the searched name after it, but its Japanese begins with の, so in Japanese
            // the name comes first. 1021 begins with a space in English and with の in Japanese, so
            // there the name comes first in both.
            Lib.Messages.SetMessage(1019, "Time out of searching of ", "の検索がタイムアウトになりました。");
			Lib.Messages.SetMessage(1020, " seconds or more passed.", "秒以上が経過しました。");
			Lib.Messages.SetMessage(1021, " is under search. Please wait a minute.", "の検索中です、しばらくおまちください。");
			// 1022 with 1023, and 1024 with 1025, are a label and a unit meant to go around a
			// number: the elapsed seconds, or the count still to be searched.
			Lib.Messages.SetMessage(1022, "Elapsed time = ", "経過時間 = ");
			Lib.Messages.SetMessage(1023, "Second", "秒");
			Lib.Messages.SetMessage(1024, "Remainder search = ", "検索残 = ");
			Lib.Messages.SetMessage(1025, "Unit", "個");
			// 1026 expects a number of seconds in front of it. 1020 has the same shape but says
			// that the time has already passed.
			Lib.Messages.SetMessage(1026, " seconds or more passed, it will time out automatically.", "秒以上になると自動的にタイムアウトします。");

			Lib.Messages.SetMessage(1027, "CallBackDisplayComplete_OK; Please override without exception.", "CallBackDisplayComplete_OK; 必ずoverrideしてください。");
			Lib.Messages.SetMessage(1028, "CallBackDisplayComplete_Cancel; Please override without exception.", "CallBackDisplayComplete_Cancel; 必ずoverrideしてください。");
			Lib.Messages.SetMessage(1029, "finally; Please override without exception.", "finally; 必ずoverrideしてください。");

			// 1030 reads the same in both languages, unlike 411, whose Japanese is ユーザマトリックス, so
			// anything named from 1030 keeps one name in both languages.
			Lib.Messages.SetMessage(1030, "UserMatrix", "UserMatrix");
			// This is a per-language workbook file name, like 420: _en versus _ja.
			Lib.Messages.SetMessage(1031, "UserListOutput_en.xlsx", "UserListOutput_ja.xlsx");
			// 1032 begins with a class and method name and reports that a null argument was
			// passed; the Japanese keeps 'Null' in Latin letters.
			Lib.Messages.SetMessage(1032, "TorvoLio_SpreadGearManager_UserList.Init; Null was specified.", "TorvoLio_SpreadGearManager_UserList.Init; Nullが指定されました。");

			// 1033 and 1034 are the same report for two lookups, one by account name and one by
			// CN. Each ends with ' = ' so the account name follows.
			Lib.Messages.SetMessage(1033, "Error; ThreadPoolDisplayGroupOrUser_Sub; Cannot get Data (GetNTAccountPropertyByNTAccount_Cache);strNTAccount_LongName_Fixed = ",
				"Error; ThreadPoolDisplayGroupOrUser_Sub; データを取得できませんでした。(GetNTAccountPropertyByNTAccount_CachestrNTAccount_LongName_Fixed = ");

			Lib.Messages.SetMessage(1034, "Error; ThreadPoolDisplayGroupOrUser_Sub; Cannot get Data (GetNTAccountPropertyByCN_Cache);strNTAccount_LongName_Fixed = ",
				"Error; ThreadPoolDisplayGroupOrUser_Sub; データを取得できませんでした。(GetNTAccountPropertyByCN_CachestrNTAccount_LongName_Fixed = ");

			// 1035 to 1037 caption the network connection dialog, and 1038 to 1043 are its checks
			// on the typed UNC name.
			Lib.Messages.SetMessage(1035, "Network Connection", "ネットワーク接続");
			Lib.Messages.SetMessage(1036, "Connect", "接続");
			Lib.Messages.SetMessage(1037, "Close", "閉じる");

			// 1038 and 1039 check the typed name. The Japanese of 1038 asks for two leading
			// backslashes, and 1039 comes after a number, the minimum count of characters.
			Lib.Messages.SetMessage(1038, "\\' is required for the head.", "頭に\\\\が必要です。");
			Lib.Messages.SetMessage(1039, " or more characters is need.", "文字以上入力してください。");
			// The backslash is escaped, so the Japanese shows a single \. In 303, "\\\\" shows as
			// two backslashes, the UNC prefix.
			Lib.Messages.SetMessage(1040, "Don't put the '' into the 3rd character.", "3文字目に\\を入力しないでください。");
			// The Japanese of 1040 forbids a backslash as the third character, and that of 1041
			// forbids one as the last character. Typing three backslashes before a server name
			// puts one in the third place.
			Lib.Messages.SetMessage(1041, "Don't put the '' into the last character.", "\\は一番後ろには使用しないでください。");
			Lib.Messages.SetMessage(1042, "Server does not exist.", "サーバが存在していません。");
			// 1042 and 1043 come after the format checks: the server does not exist, and no share
			// name was given.
			Lib.Messages.SetMessage(1043, "Please appoint a server share name.", "サーバ共有名を指定してください。");

			// 1044 begins with a space in both languages. 1045 is the registration button, and
			// 10018 is the prompt asking for the key.
			Lib.Messages.SetMessage(1044, " Register License Key", " ライセンスキー登録");
			Lib.Messages.SetMessage(1045, "Registration", "登録");

			// 1046 and 1047 bracket a value. Only the Japanese closing half adds です。, so the pair
			// is not symmetric across languages.
			Lib.Messages.SetMessage(1046, "「", "「");
			Lib.Messages.SetMessage(1047, "」", "」 です。");
			// 1048 titles the replacement of child objects, and 1049 to 1054 report how it ended.
			// In Japanese, 1049 and 1050 end with が、, so another sentence, such as the report of
			// skipped items, follows them.
			Lib.Messages.SetMessage(1048, "Replace child objects", "子オブジェクトの置換");

			Lib.Messages.SetMessage(1049, "Has been canceled", "キャンセルしましたが、");
			Lib.Messages.SetMessage(1050, "Replacement was completed, but ", "置換が完了しましたが、");
			Lib.Messages.SetMessage(1051, "Replacement was completed normally.", "置換が正常に完了しました。");
			// 1052 opens '(Total ' and 1053 closes it after a number; for 5 the Japanese reads
			// その他...(合計 5個あります。).
			Lib.Messages.SetMessage(1052, "Others...(Total ", "その他...(合計 ");
			// Generic rights are named with their Win32 constant in English and translated in
			// Japanese.
			Lib.Messages.SetMessage(1053, "Unit", "個あります。)");

			Lib.Messages.SetMessage(1054, "The following replacement of 'Folder and File' has skipped.", "以下のフォルダー・ファイルの置換がスキップされています。");

			// The basic permission groups, in the same order as Explorer's security tab.
			Lib.Messages.SetMessage(MESSAGE_0000001055_UserList, "UserList", "ユーザ一覧");
			// 1055 to 1087 serve the user list: its filters (domain or local, object kinds, OU,
			// maximum rows, search word) and its columns.
			Lib.Messages.SetMessage(1056, "Access Control Type", "アクセスコントロールタイプ");
			Lib.Messages.SetMessage(1057, "Scope", "適用範囲");
			Lib.Messages.SetMessage(1058, "Search", "検索");
			Lib.Messages.SetMessage(1059, "UserName", "ユーザ名");
			Lib.Messages.SetMessage(1060, "Domain or Local", "ドメイン or ローカル");
			// Advanced rights, one per entry, 13 in all, from 331 to 343.
			Lib.Messages.SetMessage(1061, "Domain", "ドメイン");
			Lib.Messages.SetMessage(1062, "Local", "ローカル");
			// The 1063 MaxRow caption goes with tooltip 10462, and the 1065 search word goes with
			// tooltip 10463.
			Lib.Messages.SetMessage(1063, "MaxRow", "最大行数");
			Lib.Messages.SetMessage(1064, "Count", "カウント");
			Lib.Messages.SetMessage(1065, "Search Word(Partial)", "検索ワード (部分一致)");
			Lib.Messages.SetMessage(1066, "Include Computer Objects", "コンピュータオブジェクトを含む");
			Lib.Messages.SetMessage(1067, "Security Account(except Dist. Groups)", "セキュリティアカウント(配布グループ除く)");
			Lib.Messages.SetMessage(1068, "Group", "グループ");
			Lib.Messages.SetMessage(1069, "User", "ユーザ");
			Lib.Messages.SetMessage(1070, "Others", "その他");
			Lib.Messages.SetMessage(1071, "Well-Known", "Well-Known");
			Lib.Messages.SetMessage(1072, "Display a path", "パスを表示する");
			Lib.Messages.SetMessage(1073, "Display Details", "詳細を表示する");
			Lib.Messages.SetMessage(1074, "UserList(Excel)", "ユーザリスト(Excel)");
			Lib.Messages.SetMessage(1075, "UserList", "ユーザリスト");
			Lib.Messages.SetMessage(1076, "Confirmation of group members", "グループ・メンバーの確認");
			// 1077 and 1080 ask the user to pick or type a user.
			Lib.Messages.SetMessage(1077, "Please select a User.", "ユーザを選択してください。");
			// 1078 and 1079 form a pair joined around a row limit. The Japanese halves open and
			// close 「」 around the number.
			Lib.Messages.SetMessage(1078, "UserMatrix is restricted to ", "ユーザマトリックス「");
			Lib.Messages.SetMessage(1079, " lines.", "」行に制限されます。");
			Lib.Messages.SetMessage(1080, "Please input a UserName.", "ユーザ名を入力してください");
			// 1081 uses one text for both cases, no matching account and more than one matching
			// account, so it fits either outcome.
			Lib.Messages.SetMessage(1081, "Account name does not exist, or there are two or more account names.", "アカウント名が存在しないか、複数あります。");
			// 1082 and 1083 wrap an input character. The English "." and the Japanese closing text
			// only read right when used as a pair.
			Lib.Messages.SetMessage(1082, "Cannot input the '", "「");
			Lib.Messages.SetMessage(1083, ".", "」は入力できません。");
			// 1084 to 1087 are more user-list column headers. 1085 is the account's prefix, shown
			// separately from the short name in 1084.
			Lib.Messages.SetMessage(1084, "Account Name(short)", "アカウント名(短)");
			Lib.Messages.SetMessage(1085, "Prefix(Account)", "プリフィックス(アカウント)");
			Lib.Messages.SetMessage(1086, "Details", "詳細");
			Lib.Messages.SetMessage(1087, "Path", "パス");

			// Both arrays must keep the same length (eight here) and the same order, because each
			// English entry is paired with the Japanese entry at the same position.
			Lib.Messages.SetMessages(1088, new string[] { "This folder only", "This folder, subfolders and files", "This folder and subfolders", "This folder and files", "Subfolders and files only", "Subfolders only", "Files only", "This object only" }, new string[] { "このフォルダのみ", "このフォルダ、サブフォルダ及びファイル", "このフォルダとサブフォルダ", "このフォルダとファイル", "サブフォルダとファイルのみ", "サブフォルダのみ", "ファイルのみ", "このオブジェクトのみ" });
			// The two entries follow the same order as 311/312, Allow before Deny, in both
			// languages.
			Lib.Messages.SetMessages(1089, new string[] { "Allow", "Deny" }, new string[] { "許可", "不許可" });

			// 1090 asks before replacing child permissions. The Japanese adds a second line saying
			// that all edits on child objects are lost; the English is a single question.
			Lib.Messages.SetMessage(1090, "Do you replace？", "置換しますか？\r\n置換すると子オブジェクトの編集情報はすべて失われます。");
			// 1091 and 1092 report the result of applying: done, or an error while applying.
			Lib.Messages.SetMessage(1091, "Refrected.", "反映しました。");
			Lib.Messages.SetMessage(1092, "Error in refrecting.", "反映中にエラーが発生しました。");

			Lib.Messages.SetMessage(1100, "produced by BelvoNex Co., Ltd.", "開発元：サンプルソフト");
			// Built with Environment.NewLine. On Windows this gives the same \r\n that other
			// entries write literally.
			Lib.Messages.SetMessage(1102, "All the access permits that inherited from all route folders and subfolders will be deleted, If you set up the access permit of a folder on a shared route by a remote." + Environment.NewLine + "In order to set up an access permit without deleting the access permit inherited, please click [cancel] and change the access permit of a child folder, or please perform changing while you log in local. " + Environment.NewLine + Environment.NewLine + "Does it continue?",
				"共有のルートでフォルダーのアクセス許可をリモートで設定すると、" + Environment.NewLine + "ルートフォルダーとサブフォルダーすべてから継承されるアクセス許可はすべて削除されます。" + Environment.NewLine + "継承されるアクセス許可を削除しないでアクセス許可を設定するには、" + Environment.NewLine + "[キャンセル]をクリックして子フォルダーのアクセス許可を変更するか、" + Environment.NewLine + "またはローカルでログインしている間に変更を実行してください。" + Environment.NewLine + Environment.NewLine + "続行しますか？");
			// 1103 is the caption for replacing the entries of child objects, broken into two
			// lines with Environment.NewLine in both languages. 10301 restates the same option as
			// a longer explanation.
			Lib.Messages.SetMessage(1103, "Replace all child object permission entries" + Environment.NewLine + "with inheritable permission entries from this object.",
				"子オブジェクトのアクセス許可エントリすべてを、" + Environment.NewLine + "このオブジェクトからの継承可能なアクセス許可エントリで置き換えます。");

			// 10301 to 10316 serve the progress window of the child replacement. 10301 quotes the
			// Explorer option inside quotation marks, written \" in the English source, so this
			// quote and the caption 1103 should read alike.
			Lib.Messages.SetMessage(10301,
				"Same as \"Replace all child object permission entries with inheritable permission entries from this object\" in Explorer:" + Environment.NewLine + "the permissions of all folders and files under the selected folder are replaced with the permissions inherited from it.",
				"Explorer の「子オブジェクトのアクセス許可エントリすべてを、このオブジェクトからの継承可能なアクセス許可エントリで置き換える」と同じです。" + Environment.NewLine + "選んでいるフォルダーの下にあるすべてのフォルダー・ファイルの権限を、このフォルダーから継承する権限で置き換えます。");
			// 10302 is the progress title. 10304 explains that Windows applies the change in one
			// step, so the progress shows no remaining time and offers no way to stop.
			Lib.Messages.SetMessage(10302, "Applying permissions", "権限を反映しています");
			// The {n} placeholders must appear in both languages with the same numbers, because
			// one format call with the same arguments is applied to whichever text is active. Here
			// {0} is the elapsed time and {1} is the count.
			Lib.Messages.SetMessage(10303, "Elapsed {0}    Folders / files under it: {1}", "経過 {0}　　下のフォルダー・ファイル：{1} 件");
			Lib.Messages.SetMessage(10304, "Windows applies the permissions to all folders and files under it at once, so the remaining time cannot be shown and the process cannot be stopped partway. Please wait.", "下のフォルダー・ファイルへの反映は Windows が一度に行うため、残り時間は分からず、途中で止めることもできません。終わるまでお待ちください。");
			// 10305 begins with a space in English and with a full-width parenthesis in Japanese,
			// so it can be appended directly to a count or a time.
			Lib.Messages.SetMessage(10305, " (counting...)", "（数えています…）");
			// 10306 keeps only the elapsed-time part of 10303, without the count.
			Lib.Messages.SetMessage(10306, "Elapsed {0}", "経過 {0}");
			// {0} is the count and {1} is the estimated time. Both must stay in both texts even
			// though word order differs, for example "下のフォルダー・ファイル {0} 件" against "applied to {0}
			// folders".
			Lib.Messages.SetMessage(10307,
				"The permissions will be applied to {0} folders / files under it.\r\nIt will take about {1} (an estimate from the speed so far).\r\nIt cannot be stopped partway.\r\n\r\nDo you want to continue?",
				"下のフォルダー・ファイル {0} 件に権限を反映します。\r\n約 {1} かかりそうです（これまでの速さからの目安）。\r\n途中で止めることはできません。\r\n\r\n続けますか？");
			// 10308 takes one value, the lower bound of the count. With 10000 it reads 'more than
			// 10000' in English and '10000 件以上' in Japanese.
			Lib.Messages.SetMessage(10308,
				"There are many folders / files under it (more than {0}), so it may take a long time.\r\nIt cannot be stopped partway.\r\n\r\nDo you want to continue?",
				"下のフォルダー・ファイルが多いため（{0} 件以上）、時間がかかりそうです。\r\n途中で止めることはできません。\r\n\r\n続けますか？");
			// 10309 and 10310 begin with four spaces in English and two full-width spaces in
			// Japanese, so they can be appended after the elapsed-time text. 10310 takes no value.
			Lib.Messages.SetMessage(10309, "    Remaining: about {0} (estimate)", "　　残り 約 {0}（目安）");
			Lib.Messages.SetMessage(10310, "    Almost done (estimate)", "　　まもなく終わる見込みです");
			// 10311 to 10313 are duration pieces. 10311 and 10312 take one number each, and 10313
			// takes two.
			Lib.Messages.SetMessage(10311, "{0} sec", "{0} 秒");
			Lib.Messages.SetMessage(10312, "{0} min", "{0} 分");
			// Takes two arguments, hours then minutes. For 1 h 5 min the English shows "1 h 5 min"
			// and the Japanese "1 時間 5 分".
			Lib.Messages.SetMessage(10313, "{0} h {1} min", "{0} 時間 {1} 分");
			// 10314 takes three values: elapsed time, count done and estimated total. With 120
			// done of about 5000, the tail reads '120 / about 5000' in English and '120 / 約 5000
			// 件' in Japanese. 10315 is the same without a total, and 10316 is the finished form
			// with the elapsed time and the final count.
			Lib.Messages.SetMessage(10314, "Elapsed {0}    {1} / about {2}", "経過 {0}　　{1} / 約 {2} 件");
			Lib.Messages.SetMessage(10315, "Elapsed {0}    {1} (counting all...)", "経過 {0}　　{1} 件（全体を数えています…）");
			Lib.Messages.SetMessage(10316, "Finished (elapsed {0}, {1} folders / files)", "完了（経過 {0}、{1} 件）");
			// 10317 ends with ': ' so the item that lacks an output file name follows. 1145 is the
			// matching text for the batch settings file.
			Lib.Messages.SetMessage(10317, "Output filename is not specified: ", "出力ファイル名が指定されていません。: ");
			// 10318 to 10322 give the reasons an account became an unused-account candidate: it
			// could not be checked in AD, it is disabled, it has no logon, it is in the OU, or it
			// was named by hand. 10323 joins several reasons: a comma and space in English, 、 in
			// Japanese.
			Lib.Messages.SetMessage(10318, "Could not be checked in AD", "AD で調べられませんでした");
			Lib.Messages.SetMessage(10319, "Disabled", "無効");
			Lib.Messages.SetMessage(10320, "No logon", "ログオンなし");
			Lib.Messages.SetMessage(10321, "In the OU", "指定の OU");
			Lib.Messages.SetMessage(10322, "Specified", "手で指定");
			Lib.Messages.SetMessage(10323, ", ", "、");
			// Output-page captions. The letters B, D, E and F prefix options in both languages.
			Lib.Messages.SetMessage(10324, "No record", "記録なし");
			Lib.Messages.SetMessage(10325, "Candidates", "候補のアカウント");
			Lib.Messages.SetMessage(10326, "Permissions", "権限");
			// 10327 states the candidate rules: domain users only, groups only when named by hand,
			// built-in accounts and the current user left out, inherited-only permissions not
			// listed, and owners listed but not changed. The help for /unused in 1252 and the
			// description in 10344 describe the same check, so a rule change means updating all
			// three.
			Lib.Messages.SetMessage(10327, "Only domain users are candidates (groups only when specified by hand). Built-in accounts (Administrator, Guest, etc.) and the user running FAD are not candidates. Permissions only inherited from the parent folder are not listed. Owners are listed but not changed.", "候補はドメインのユーザーだけです（グループは手で指定したときだけ）。Administrator・Guest などの初めからあるアカウントと、FAD を実行しているユーザーは候補にしません。継承のみの権限は出しません。所有者は一覧に出すだけで変更しません。");
			// 10328 is the note shown after removal. It refers to the Result column, whose
			// Japanese header 10207 is 結果, so the Japanese wording in its parentheses must match
			// that header.
			Lib.Messages.SetMessage(10328, "Permissions of the selected accounts set directly on the folders / files were removed (see the Result column).", "選んだアカウントの、直接設定された権限を取り除きました（「結果」の列）。");
			// 10329 to 10335 are column headers of the candidate list. 10333 holds the last logon
			// and 10334 the creation date, the two dates that 10354 says decide whether an account
			// is a candidate.
			Lib.Messages.SetMessage(10329, "Target", "対象");
			Lib.Messages.SetMessage(10330, "Account", "アカウント");
			Lib.Messages.SetMessage(10331, "Display Name", "表示名");
			Lib.Messages.SetMessage(10332, "Reason", "理由");
			Lib.Messages.SetMessage(10333, "Last Logon", "最終ログオン");
			Lib.Messages.SetMessage(10334, "Created", "作成日");
			Lib.Messages.SetMessage(10335, "Note", "メモ");
			// 10336 and 10338 title the two result sheets, the candidates and their permissions;
			// 10356 summarizes both counts.
			Lib.Messages.SetMessage(10336, "Unused accounts: candidate accounts", "不要ユーザー：候補のアカウント");
			// 10337 ends with a colon and space so the account names follow. It covers both
			// accounts absent from the authority output and accounts that are not domain accounts.
			Lib.Messages.SetMessage(10337, "Not found in the authority output (or not a domain account): ", "権限出力にない（またはドメインのアカウントでない）アカウント：");
			Lib.Messages.SetMessage(10338, "Unused accounts: permissions and owners of the candidate accounts", "不要ユーザー：候補のアカウントの権限と所有者");
			Lib.Messages.SetMessage(10339, "No permissions or owners of the candidate accounts were found.", "候補のアカウントの権限・所有者は見つかりませんでした。");
			// 10340 takes the number of days. With the /days default of 180 from help 1252, it
			// reads 'No logon for 180 days or more' and '180 日以上ログオンなし'.
			Lib.Messages.SetMessage(10340, "No logon for {0} days or more", "{0} 日以上ログオンなし");
			// 10341 is the prefix placed before the list of chosen conditions.
			Lib.Messages.SetMessage(10341, "Conditions: ", "条件：");
			// 10342 ends with '...', the usual sign of a command that opens a dialog; 10343 is the
			// same title without it.
			Lib.Messages.SetMessage(10342, "Unused Accounts (Check and Remove)...", "不要ユーザーの検査と権限の削除...");
			Lib.Messages.SetMessage(10343, "Unused accounts (check and remove)", "不要ユーザーの検査と権限の削除");
			// 10344 is the dialog's description. Its two paragraphs are joined with a literal
			// \r\n, and the second names the 'Remove...' button, whose caption is 10229, so the
			// two must stay in agreement.
			Lib.Messages.SetMessage(10344, "Lists domain users in an authority output (xlsx) that are disabled, have not logged on for a long time, are in the specified OU, or are specified by hand, with their permissions. Nothing is changed by checking." + "\r\n" + "Uncheck the accounts to keep, then remove their permissions from the folders with \"Remove...\" (you confirm by entering a number).",
				"権限出力（xlsx）に出てくるドメインのユーザーから、無効・長くログオンしていない・指定の OU にある・手で指定した アカウントを、権限と一緒に一覧にします。調べるだけでは何も変更しません。" + "\r\n" + "残すアカウントのチェックを外してから、「取り除く...」でフォルダーから権限を取り除けます（番号を入力して確認します）。");
			// 10345 to 10349 are the condition captions. 10346 follows the days box, so the number
			// comes before it, as in '180 days or more without logon'.
			Lib.Messages.SetMessage(10345, "Disabled accounts", "無効なアカウント");
			Lib.Messages.SetMessage(10346, "days or more without logon", "日以上ログオンしていない");
			Lib.Messages.SetMessage(10347, "OU:", "OU：");
			Lib.Messages.SetMessage(10348, "Specify:", "手で指定：");
			// 10349 shows the form for accounts named by hand: domain and user joined by one
			// backslash (written \\ in the source), with accounts separated by ';', as in the
			// /accounts help of 1252.
			Lib.Messages.SetMessage(10349, "e.g. VEGA\\taro; hanako (separate with ;)", "例: VEGA\\taro; hanako（; で区切る）");
			// The four placeholders are filled in a fixed order: candidates, selected,
			// permissions, folders/files. Both texts must keep that numbering.
			Lib.Messages.SetMessage(10350, "Candidate accounts: {0} (selected: {1})   Permissions to remove: {2} (folders / files: {3})   Nothing has been changed yet.", "候補のアカウント：{0}（選択：{1}）　　取り除く権限：{2}（フォルダー／ファイル：{3}）　　まだ何も変更していません。");

			// 10351 is the empty result for candidates, and 10339 is the empty result for their
			// permissions and owners.
			Lib.Messages.SetMessage(10351, "No candidate accounts were found.", "候補のアカウントは見つかりませんでした。");
			// The user must type a four-digit number before removal goes ahead. {0}, {1} and {2}
			// are accounts, folders/files and permissions.
			Lib.Messages.SetMessage(10352,
				"The permissions set directly for the selected accounts will be removed from the actual folders / files.\r\nAccounts: {0}   Folders / files: {1}   Permissions: {2}\r\n\r\nThis cannot be undone. Owners are not changed. To continue, enter the 4-digit number below.",
				"選んだアカウントの直接設定された権限を、実際のフォルダー／ファイルから取り除きます。\r\nアカウント：{0}　　フォルダー／ファイル：{1}　　権限：{2}\r\n\r\n元に戻せません。所有者は変更しません。続ける場合は、下の 4 桁の番号を入力してください。");
			// 10353 titles the list of permissions and owners that the removal in 10352 acts on.
			Lib.Messages.SetMessage(10353, "Permissions and owners of the selected accounts", "選んだアカウントの権限と所有者");
			// States that lastLogonTimestamp can lag by about 14 days. Keep this in mind when
			// comparing with the /days threshold (default 180 in the help text).
			Lib.Messages.SetMessage(10354, "Last logon is lastLogonTimestamp in AD (it can be up to about 14 days late). Accounts with no logon record are judged by the creation date.", "最終ログオンは AD の lastLogonTimestamp です（最大 14 日ほど遅れることがあります）。ログオンの記録がないアカウントは作成日で判断します。");
			// 10355 is the text shown when no condition has been chosen.
			Lib.Messages.SetMessage(10355, "Specify at least one condition.", "条件を 1 つ以上指定してください。");
			Lib.Messages.SetMessage(10356, "Unused accounts: candidates {0}   permissions and owners {1}", "不要ユーザー：候補 {0}　権限・所有者 {1}");
			// 10357 is an address that differs by language, an English document for English and a
			// Japanese one for Japanese, unlike 40, which is one address for both.
			Lib.Messages.SetMessage(10357, "https://www.vendor.example/files/SoftwareLicense_en.pdf", "https://www.vendor.example/files/SoftwareLicense_ja.pdf");
			// 10358 switches logging on or off, and 10359 masks names in the logs. 10360 describes
			// the masked mode, and 10361 warns about turning logging off.
			Lib.Messages.SetMessage(10358, "Record logs", "ログを記録する");
			Lib.Messages.SetMessage(10359, "Hide names in the logs (mask)", "名前を伏せて記録する（マスク）");
			// The text names the log file patterns log\FAD_*.log and log\FADEventlog_*.tsv, and
			// {0} is where the code table is saved. The patterns should match where logs are
			// really written.
			Lib.Messages.SetMessage(10360,
				"From now on, the names of users, groups, folders, files, servers, PCs and domains are recorded as codes such as D0001 in the logs (log\\FAD_*.log, log\\FADEventlog_*.tsv).\r\nThe table of codes is saved on this PC:\r\n{0}\r\nDo not send the table when you send the logs.\r\n(The Windows event log is not masked because it is an audit record.)",
				"これからのログ（log\\FAD_*.log・log\\FADEventlog_*.tsv）では、ユーザー・グループ・フォルダー・ファイル・サーバー・PC・ドメインの名前を D0001 のような記号に置き換えて記録します。\r\n記号と元の名前の対応表は、この PC に保存します:\r\n{0}\r\nログを送るときは、対応表は送らないでください。\r\n（Windows のイベントログは監査の記録なので、伏せません）");
			// The two languages differ in content, not only wording. The Japanese adds a second
			// point about simple network sharing and lists more operator groups.
			Lib.Messages.SetMessage(10361,
				"Logs (log\\FAD_*.log, log\\FADEventlog_*.tsv) will not be recorded. Errors will not be recorded either, so investigation of problems will be difficult.\r\nDo you want to continue?",
				"ログ（log\\FAD_*.log・log\\FADEventlog_*.tsv）を記録しなくなります。エラーも記録されないので、問題の調査が難しくなります。\r\nよろしいですか？");

			// 1104 to 1107 are labels of the replacement progress: total processed, skipped, this
			// object, and the child being processed.
			Lib.Messages.SetMessage(1104, "total process", "総処理数");
			Lib.Messages.SetMessage(1105, "skip", "スキップ数");
			Lib.Messages.SetMessage(1106, "This object", "このオブジェクト");
			Lib.Messages.SetMessage(1107, "Child object being processed", "処理中の子オブジェクト");
			// 1108 and 1110 state the two inheritance choices, inherit from the parent or remove
			// the inheritance. 1109 and 1119 warn that the choice is committed; their English
			// differs while their Japanese is the same.
			Lib.Messages.SetMessage(1108, "Inherited from the parent.", "親から継承します。");
			Lib.Messages.SetMessage(1109, "*Construction!! It is decided.", "※注意、確定されます。");
			Lib.Messages.SetMessage(1110, "Remove the inheritance from the parent.", "親からの継承を削除します。");
			// 1111 explains what turning inheritance off does and describes the three buttons. The
			// English puts three line breaks after the first paragraph and two elsewhere. The
			// Japanese puts each button name, [コピー], [削除] and [キャンセル], on its own line with an
			// indented explanation below it.
			Lib.Messages.SetMessage(1111, "Selecting this option means that the parent permission entries that apply to child objects will no longer be applied to this object." + Environment.NewLine + Environment.NewLine + Environment.NewLine +
				"-To copy the permission entries that were previously applied from the parent to this object, click Copy." + Environment.NewLine + Environment.NewLine +
				"-To remove the permission entries that were previously appliedfrom the perent and keep only those permissions explicitly defined here, click Remove." + Environment.NewLine + Environment.NewLine +
				"-To cancel this action, click Cancel.",
				"このオプションを選択すると、子オブジェクトに適用される親のアクセス許可が、" + Environment.NewLine + "このオブジェクトに対して適用されなくなります。" + Environment.NewLine + Environment.NewLine +
				"-[コピー]" + Environment.NewLine +
				"   今までは親からオブジェクトに対して適用されていたアクセス許可エントリをコピーするには" + Environment.NewLine+
				"   [コピー]をクリックしてください。"+ Environment.NewLine+ Environment.NewLine +
				"-[削除]" + Environment.NewLine +
				"   今までは親から適用されていたアクセス許可エントリを削除して、" + Environment.NewLine +
				"   ここで定義されているアクセス許可のみを保持するには、" + Environment.NewLine +
				"   [削除]をクリックしてください。" + Environment.NewLine + Environment.NewLine +
				"-[キャンセル]" + Environment.NewLine +
				"  この操作を中止するには、[キャンセル]をクリックしてください。");

			// 1112 captions the UNC network choice. 1113 and 1114 are input examples for a server
			// and a server share, written with \\\\ in the source so that two leading backslashes
			// show.
			Lib.Messages.SetMessage(1112, "Network(UNC)", "ネットワーク(UNC)");

			// Only the Japanese has an example. The English entry is left blank by the table
			// itself.
			Lib.Messages.SetMessage(1113, "", "例: \\\\サーバー");
			Lib.Messages.SetMessage(1114, "", "例: \\\\サーバー\\共有");
			// 1115 to 1117 caption the license panel: status, key, and a change button. 10051 and
			// 10052 are status texts shown under 1115.
			Lib.Messages.SetMessage(1115, "License Type", "ライセンス状態");
			Lib.Messages.SetMessage(1116, "License Key", "ライセンスキー");
			Lib.Messages.SetMessage(1117, "Change", "変更");

			// 1118 warns that the inherited permissions contain generic rights. 1120 then asks
			// whether to delete them or turn them into standard rights, because batch mode cannot
			// carry them over.
			Lib.Messages.SetMessage(1118, "The authority which had been inherited from the parent includes the general-purpose authority.", "親から継承していた権限に汎用権限が含まれています。");
			Lib.Messages.SetMessage(1119, "* Note, will be determined.", "※注意、確定されます。");

			// The dialog refers to buttons by caption: [削除] (Delete), [変更] (Modify/Change) and
			// [キャンセル]. Renaming a button means changing this text as well.
			Lib.Messages.SetMessage(1120, "It is not possible to take over the usage rights in batch mode." + Environment.NewLine + "Please select how to handle the usage rights of the following." + Environment.NewLine + Environment.NewLine +
				"-To remove Please click on the [Delete] If you want to remove the general-purpose authority." + Environment.NewLine + Environment.NewLine +
				"-To change If you want to change the general-purpose authority to standard authority, please click Modify." + Environment.NewLine +
				"-To cancel this action, click Cancel.",
				"バッチモードでは汎用権限を引き継ぐことはできません。" + Environment.NewLine + "以下の中から汎用権限の処理方法を選択してください。" + Environment.NewLine + Environment.NewLine +
				"-[削除]" + Environment.NewLine +
				"   汎用権限を削除する場合は[削除]をクリックしてください。"+ Environment.NewLine + Environment.NewLine +
				"-[変更]" + Environment.NewLine +
				"   汎用権限を標準権限に変更する場合は、[変更]をクリックしてください。"+ Environment.NewLine + Environment.NewLine +
				"-[キャンセル]" + Environment.NewLine +
				"  この操作を中止するには、[キャンセル]をクリックしてください。");
			// 1123 reports that writing the license file failed, in the same way 344 does for the
			// network information file.
			Lib.Messages.SetMessage(1123, "An error occurred when writing of 'License File'.  ","ライセンスファイルの書き込み込み時にエラーになりました。");

			// 1136 to 1152 are command-line texts. 1138 to 1141 end with 'Parameter number : ' so
			// the argument position follows, and 1142 ends with ': ' so the invalid option
			// follows.
			Lib.Messages.SetMessage(1136, "End check processing", "終了確認処理");
			Lib.Messages.SetMessage(1137, "The target directory is invalid.", "対象のディレクトリが不正です。");
			Lib.Messages.SetMessage(1138, " Parameter value: 'TXT' or 'XLSX'. Parameter number : ", "引数に txt もしくは xlsx を設定してください。引数の場所 : ");
			Lib.Messages.SetMessage(1139, "End check processing,  Parameter number : ", "引数に数値を設定してください。引数の場所 : ");
			Lib.Messages.SetMessage(1140, "Parameter value: 'True' or 'False'. Parameter number : ", "引数に true もしくは false を設定してください。引数の場所 : ");
			Lib.Messages.SetMessage(1141, "Nothing parameter. Parameter number : ", "引数が指定されていません。引数の場所 : ");
			Lib.Messages.SetMessage(1142, "Invalid Parameter: ", "不正なオプション文字列です。: ");
			// 1143 and 1144 report normal and abnormal ends of a command. 1179 to 1182 are the
			// matching event texts for start, success, abnormal end and not run, which line up
			// with exit codes 0, 1 and 2 in help 1252.
			Lib.Messages.SetMessage(1143, "Command was successful.", "コマンドは正常終了しました。");
			Lib.Messages.SetMessage(1144, "Command was terminated abnormally.", "コマンドは異常終了しました。");
			// 1145 and 1146 check the batch settings file name: it must be given and must end in
			// xml, the same extension that filter 48 offers.
			Lib.Messages.SetMessage(1145, "Setting filename is not specified.", "設定ファイル名が指定されていません。");
			Lib.Messages.SetMessage(1146, "Setting file extension must be 'xml'.", "設定ファイルの拡張子は'xml'である必要があります。");
			// 1147, 1148 and 1152 refuse an action because of the license or the edition; 10225
			// and 10610 are further refusals for Enterprise-only features.
			Lib.Messages.SetMessage(1147, "License is Invalid.", "ライセンスが無効です。");
			Lib.Messages.SetMessage(1148, "The command is a function other than the free version.", "コマンドはフリー版以外の機能です。");
			// 1149 names FADCmd.exe as the program commands must be run from; the help in 1233
			// writes it in capitals as FADCMD.EXE.
			Lib.Messages.SetMessage(1149, "The command must be executed from 'FADCmd.exe'.'.", "コマンドは'FADCmd.exe'から実行する必要があります。");

			// 1150 lists two likely causes of a failed permission write, each with a solution:
			// missing rights, and a full-width space at the end of the file name, which the
			// Japanese calls 全角スペース.
			Lib.Messages.SetMessage(1150,
				"Could not set Authority." + Environment.NewLine + Environment.NewLine + "Reason" + Environment.NewLine +
				"1.Authority is insufficient." + Environment.NewLine +
				"    Solution : Please check your permissions. " + Environment.NewLine +
				"    ・Whether you are the owner of this object." + Environment.NewLine +
				"    ・whether you can manage this object" + Environment.NewLine + Environment.NewLine +
				"2.Possibility that the file name ends with double-byte space." + Environment.NewLine +
				"   Solution : Please remove the double-byte space.",
				"権限の設定ができませんでした。" + Environment.NewLine + Environment.NewLine + "理由" + Environment.NewLine +
				"1.設定する権限が不足している可能性があります。" + Environment.NewLine +
				"    解決方法：権限があるか確認してください。 " + Environment.NewLine +
				"    ・このオブジェクトの所有者であるか。" + Environment.NewLine +
				"    ・このオブジェクトを管理できるか。" + Environment.NewLine + Environment.NewLine +
				"2.ファイル名の後ろに全角スペースがついている可能性があります。" + Environment.NewLine +
				"   解決方法：ファイル名の後ろについている全角スペースを取り除いてください。");

			Lib.Messages.SetMessage(1151, "Too mamy parameters.", "引数が多過ぎます。");
			Lib.Messages.SetMessage(1152, "Batch mode is an Enterprise feature.", "バッチモードはエンタープライズ版の機能です。");

			// 1161 to 1178 describe events of the main program. Each English text is a full
			// sentence starting with FAD, while the Japanese mostly leaves the subject out.
			Lib.Messages.SetMessage(1161, "FAD has started.", "FADが起動しました。");
			Lib.Messages.SetMessage(1162, "FAD has ended.", "FADが終了しました。");
			Lib.Messages.SetMessage(1163, "FAD succeeded a permission change.", "権限の変更に成功しました。");
			Lib.Messages.SetMessage(1164, "FAD failed a permission change.", "権限の変更に失敗しました。");
			Lib.Messages.SetMessage(1165, "FAD ran the inheritance of permission.", "権限の継承が行われました。");
			Lib.Messages.SetMessage(1167, "FAD ran the replacement of permission.", "権限の置換が行われました。");
			Lib.Messages.SetMessage(1168, "FAD has take the ownership.", "所有権を取得しました。");
			Lib.Messages.SetMessage(1169, "FAD failed to take ownership.", "所有権を取得できませんでした。");
			Lib.Messages.SetMessage(1170, "FAD was connect to a network drive.", "ネットワークドライブに接続しました。");
			Lib.Messages.SetMessage(1171, "FAD was disconnect to a network drive.", "ネットワークドライブを切断しました。");
			Lib.Messages.SetMessage(1172, "FAD was to save the 'FileAuthorityReport'.", "権限情報を保存しました。");
			Lib.Messages.SetMessage(1173, "FAD have searched the permission information.", "権限情報を検索しました。");
			Lib.Messages.SetMessage(1174, "FAD was output the 'FileAuthorityReport' in the workbook.", "権限情報をワークブック出力しました。");
			Lib.Messages.SetMessage(1175, "FAD was to save the 'User List'.", "ユーザー情報を保存しました。");
			Lib.Messages.SetMessage(1176, "FAD have searched the user information.", "ユーザー情報を検索しました。");
			Lib.Messages.SetMessage(1177, "FAD was output the 'User List' in the workbook.", "ユーザー情報をワークブック出力しました。");
			Lib.Messages.SetMessage(1178, "Internal error of FAD has occurred.", "FADの内部エラーが発生しました。");


			Lib.Messages.SetMessage(1179, "FADCmd started.", "FADCmdが起動しました。");
			Lib.Messages.SetMessage(1180, "FADCmd ended successfully.", "FADCmdが終了しました。");
			Lib.Messages.SetMessage(1181, "FADCmd was terminated abnormally.", "FADCmdは異常終了しました。");
			Lib.Messages.SetMessage(1182, "FADCmd was not executed.", "FADCmdは実行されませんでした。");

			// 1184 to 1194 are the batch-mode events, from switching into the mode to applying the
			// edits. 11210 to 11321 name the same operations in the shorter list of event-log
			// operation names.
			Lib.Messages.SetMessage(1184, "FAD changed to BATCH mode.", "バッチモードに切り替えました。");
			Lib.Messages.SetMessage(1185, "FAD ended BATCH mode.", "バッチモードを終了しました。");
			Lib.Messages.SetMessage(1186, "FAD cleared editing data for BATCH.", "バッチ編集データをクリアしました。");
			Lib.Messages.SetMessage(1187, "FAD read from the setting file for BATCH.", "バッチ設定ファイルを読み込みました。");
			Lib.Messages.SetMessage(1188, "FAD saved to the setting file for BATCH.", "バッチ設定ファイルに保存しました。");
			Lib.Messages.SetMessage(1189, "FAD started to apply editing data for BATCH.", "バッチ編集データの適用を開始しました。");
			Lib.Messages.SetMessage(1190, "Batch applying was finished.", "バッチの適用を完了しました。");

			Lib.Messages.SetMessage(1191, "Edited to chang the permissions for BATCH.", "権限の変更をバッチ用に編集しました。");
			Lib.Messages.SetMessage(1192, "Edited to inherit the permissions for BATCH.", "権限の継承をバッチ用に編集しました。");
			Lib.Messages.SetMessage(1193, "Edited to replace the permissions for BATCH.", "権限の置換をバッチ用に編集しました。");
			Lib.Messages.SetMessage(1194, "Refrecting for BATCH.", "バッチ設定を反映しています。");


			// 1201 to 1219 are labels for event details. Most end with ' : ' so the value follows
			// on the same line, as in 'Owner : ' followed by an account name.
			Lib.Messages.SetMessage(1201, "Target : ", "対象 : ");
			Lib.Messages.SetMessage(1202, "Owner : ", "所有者 : ");
			Lib.Messages.SetMessage(1203, "Path : ", "パス : ");
			Lib.Messages.SetMessage(1204, "File Name : ", "ファイル名 : ");
			Lib.Messages.SetMessage(1205, "Search : ", "検索 : ");
			Lib.Messages.SetMessage(1206, "Inherited from parent : ", "親から継承 : ");
			Lib.Messages.SetMessage(1207, "Account : ", "アカウント : ");
			Lib.Messages.SetMessage(1208, "Access Control Type : ", "アクセスコントロールタイプ : ");
			Lib.Messages.SetMessage(1209, "Authority : ", "アクセス権 : ");
			Lib.Messages.SetMessage(1210, "Inheritance Flag : ", "継承の範囲 : ");
			Lib.Messages.SetMessage(1211, "Is Inherited : ", "継承フラグ : ");
			Lib.Messages.SetMessage(1212, "Propagation Flags : ", "反映フラグ : ");

			// 1213 to 1215 name the kind of change recorded: add, change or delete.
			Lib.Messages.SetMessage(1213, "Add", "追加");
			Lib.Messages.SetMessage(1214, "Change", "変更");
			Lib.Messages.SetMessage(1215, "Delete", "削除");

			// 1216 and 1217 record the machine the change was made from and the machine it was
			// made on.
			Lib.Messages.SetMessage(1216, "Operation Machine : ", "操作元 : ");
			Lib.Messages.SetMessage(1217, "Destination Machine : ", "操作先 : ");
			// The log file name shown to the user should match the file actually written.
			Lib.Messages.SetMessage(1218, "Failed to write to 'FADEvent.Log'.", "'FADEvent.Log'への書き込みに失敗しました。");
			Lib.Messages.SetMessage(1219, "Process ID : ", "プロセスID : ");

            // 1231 to 1252 make up the command-line help, one id per line or block.
            Lib.Messages.SetMessage(1231, "Command Line Help", "コマンドラインヘルプ");
            Lib.Messages.SetMessage(1232, "(1)Output permissions/users.", "(1)権限・ユーザー情報出力");
            // 1233 to 1235 form one usage line split into three; the second and third start with
            // three tabs so their options line up under the first. In the source, @:\\folder shows
            // as @:\folder, with one backslash.
            Lib.Messages.SetMessage(1233, "FADCMD.EXE /dir @:\\folder [/list opt][/tree opt][/stamp opt][/size opt]", "FADCMD.EXE /dir @:\\folder [/list opt][/tree opt][/stamp opt][/size opt]");
            Lib.Messages.SetMessage(1234, "\t\t\t[/auth opt][/share opt][/sort opt][/user opt][/reverse opt][/reverseinherited opt][/omitinherited opt][/keeplevel n]", "\t\t\t[/auth opt][/share opt][/sort opt][/user opt][/reverse opt][/reverseinherited opt][/omitinherited opt][/keeplevel n]");
            Lib.Messages.SetMessage(1235, "\t\t\t[/level opt][/file opt][/format opt]", "\t\t\t[/level opt][/file opt][/format opt]");
            Lib.Messages.SetMessage(1236, "", "");
            // These command-line help lines are tab-aligned columns. The Japanese lines use
            // different tab counts because their labels have other widths, so edit each language's
            // tabs on their own.
            Lib.Messages.SetMessage(1237, "Function\tCommand\t\tOption\t\tDefault", "機能\t\t\tコマンド\tオプション\t初期値");
            // Each option row holds label, switch, value range and default, separated by tabs. The
            // number of tabs after a label depends on its width: in 'Sort\t\t' a short label needs
            // two tabs to reach the switch column.
            Lib.Messages.SetMessage(1238, "Output Target\t/dir\t\tTarget Folder\t-", "出力対象\t\t/dir\t\t対象フォルダー\t-");
            // The TRUE defaults shown for /list, /tree, /stamp, /size, /auth, /share and /sort are
            // what the help promises when an option is left out, so a change of a default means
            // changing this text.
            Lib.Messages.SetMessage(1239, "Output File\t/list\t\tTRUE/FALSE\tTRUE", "ファイル一覧\t\t/list\t\tTRUE/FALSE\tTRUE");
            Lib.Messages.SetMessage(1240, "Output Tree\t/tree\t\tTRUE/FALSE\tTRUE", "ツリー階層\t\t/tree\t\tTRUE/FALSE\tTRUE");
            Lib.Messages.SetMessage(1241, "Timestamp\t/stamp\t\tTRUE/FALSE\tTRUE", "タイムスタンプ\t\t/stamp\t\tTRUE/FALSE\tTRUE");
            Lib.Messages.SetMessage(1242, "Output Size\t/size\t\tTRUE/FALSE\tTRUE", "ファイルサイズ\t\t/size\t\tTRUE/FALSE\tTRUE");
            Lib.Messages.SetMessage(1243, "Authority\t/auth\t\tTRUE/FALSE\tTRUE", "権限情報\t\t/auth\t\tTRUE/FALSE\tTRUE");
            Lib.Messages.SetMessage(1244, "Share Folder\t/share\t\tTRUE/FALSE\tTRUE", "共有フォルダー\t\t/share\t\tTRUE/FALSE\tTRUE");
            Lib.Messages.SetMessage(1245, "Sort\t\t/sort\t\tTRUE/FALSE\tTRUE", "ソート\t\t\t/sort\t\tTRUE/FALSE\tTRUE");
            // One id holds several help lines joined with \r\n. The /keeplevel range 1-41 and
            // default 2 shown here are what users will pass, so they should follow the command's
            // real limits.
            Lib.Messages.SetMessage(1246, "User Matrix\t/user\t\tTRUE/FALSE\tTRUE\r\nReverse (User)\t/reverse\tTRUE/FALSE\tFALSE\r\nReverse Inherited\t/reverseinherited\tTRUE/FALSE\tFALSE\r\nOmit inherited only\t/omitinherited\tTRUE/FALSE\tFALSE\r\nAlways output levels\t/keeplevel\t1-41\t\t2", "ユーザーマトリクス\t/user\t\tTRUE/FALSE\tTRUE\r\n逆引き(ユーザ)\t\t/reverse\tTRUE/FALSE\tFALSE\r\n逆引きの継承を出す\t/reverseinherited\tTRUE/FALSE\tFALSE\r\n継承のみを出さない\t/omitinherited\tTRUE/FALSE\tFALSE\r\n常に出す階層\t\t/keeplevel\t1～41\t\t2");
            // The range 1-9999 and default 9999 shown to users describe /level. Keep them in step
            // with the command.
            Lib.Messages.SetMessage(1247, "Max Tree Level\t/level\t\t1-9999\t\t9999", "最大出力階層\t\t/level\t\t1-9999\t\t9999");
            // 1248 gives the current folder as the default for /file. 1249 gives xlsx as the
            // default format and txt as the other choice; 1138 is the error when /format gets
            // anything else.
            Lib.Messages.SetMessage(1248, "File Name\t/file\t\tFile Name\tCurrent Folder", "出力ファイル\t\t/file\t\t出力ファイル\tカレントフォルダー");
            Lib.Messages.SetMessage(1249, "File Format\t/format\t\txlsx/txt\txlsx", "出力形式\t\t/format\t\txlsx/txt\txlsx");
            Lib.Messages.SetMessage(1250, "", "");

            // 1251 is the heading of section (2). Its command line continues in 1252, where the
            // English reads '/batch path' and the Japanese '/batch file'.
            Lib.Messages.SetMessage(1251, "(2)Execute for batch settings.(file：set Setting File Name)", "(2)バッチ設定ファイルの実行(file：設定ファイル名を指定します)");

            // One id carries help sections (2) to (6) as a single text. The exit codes listed here
            // (0, 1, 2, 3, 4) are what scripts will test, so a change to a command's exit codes
            // means changing both languages here.
            Lib.Messages.SetMessage(1252,
                "FADCMD.EXE /batch path" +      "\r\n" +
                "" +                            "\r\n" +
                "(3)Audit report (changes in permissions)" + "\r\n" +
                "FADCMD.EXE /diff previous.xlsx current.xlsx [/file opt][/diffinherited opt]" + "\r\n" +
                "\t/file\t\tReport File\tCurrent Folder" + "\r\n" +
                "\t/diffinherited\tTRUE/FALSE\tFALSE (also list changes in inherited permissions)" + "\r\n" +
                "\tExit code: 0=no changes, 4=changes, 3=truncated by the row limit, 1=error, 2=not executed" + "\r\n" +
                "" +                            "\r\n" +
                "(4)Effective access of user" +  "\r\n" +
                "FADCMD.EXE /access account output.xlsx [/file opt][/accessinherited opt]" + "\r\n" +
                "\t/file\t\tReport File\tCurrent Folder" + "\r\n" +
                "\t/accessinherited\tTRUE/FALSE\tFALSE (also list inherited permissions)" + "\r\n" +
                "\tExit code: 0=success, 3=truncated by the row limit, 1=error, 2=not executed" + "\r\n" +
                "" +                            "\r\n" +
                "(5)Deleted accounts (list and remove)" + "\r\n" +
                "FADCMD.EXE /orphan output.xlsx [/file opt][/remove opt]" + "\r\n" +
                "\t/file\t\tReport File\tCurrent Folder" + "\r\n" +
                "\t/remove\t\tTRUE/FALSE\tFALSE (remove the permissions set directly. Enterprise Edition only)" + "\r\n" +
                "\tExit code: 0=none found (list) or success (remove), 4=found (list), 3=truncated, 1=error, 2=not executed" + "\r\n" +
                "" +                            "\r\n" +
                "(6)Unused accounts (check and remove)" + "\r\n" +
                "FADCMD.EXE /unused output.xlsx [/disabled opt][/days opt][/ou opt][/accounts opt][/file opt][/remove opt]" + "\r\n" +
                "\t/disabled\tTRUE/FALSE\tTRUE (disabled accounts)" + "\r\n" +
                "\t/days\t\tdays\t\t180 (no logon for the days or more. 0=not used)" + "\r\n" +
                "\t/ou\t\tOU\t\t(accounts in the OU, e.g. OU=Retired,DC=vega,DC=local or Retired)" + "\r\n" +
                "\t/accounts\taccounts\t(specified by hand, separated with ;)" + "\r\n" +
                "\t/file\t\tReport File\tCurrent Folder" + "\r\n" +
                "\t/remove\t\tTRUE/FALSE\tFALSE (remove the permissions of all candidates set directly. Enterprise Edition only)" + "\r\n" +
                "\tExit code: 0=no candidates (list) or success (remove), 4=candidates found (list), 3=truncated, 1=error, 2=not executed",
                "FADCMD.EXE /batch file" +       "\r\n" +
                "" +                             "\r\n" +
                "(3)監査レポート（権限の差分）"    + "\r\n" +
                "FADCMD.EXE /diff 前回.xlsx 今回.xlsx [/file opt][/diffinherited opt]"     + "\r\n" +
                "\t/file\t\t出力ファイル\tカレントフォルダー" + "\r\n" +
                "\t/diffinherited\tTRUE/FALSE\tFALSE（継承の変化も出す）"                      + "\r\n" +
                "\t終了コード：0=差分なし、4=差分あり、3=行数の上限で打ち切り、1=異常終了、2=未実行"     + "\r\n" +
                "" +                             "\r\n" +
                "(4)ユーザーの実効アクセス"       + "\r\n" +
                "FADCMD.EXE /access アカウント 権限出力.xlsx [/file opt][/accessinherited opt]"     + "\r\n" +
                "\t/file\t\t出力ファイル\tカレントフォルダー" + "\r\n" +
                "\t/accessinherited\tTRUE/FALSE\tFALSE（継承のみの権限も出す）"                    + "\r\n" +
                "\t終了コード：0=正常終了、3=行数の上限で打ち切り、1=異常終了、2=未実行"   + "\r\n" +
                "" +                             "\r\n" +
                "(5)削除済みアカウントの一覧と削除" + "\r\n" +
                "FADCMD.EXE /orphan 権限出力.xlsx [/file opt][/remove opt]"       + "\r\n" +
                "\t/file\t\t出力ファイル\tカレントフォルダー" + "\r\n" +
                "\t/remove\t\tTRUE/FALSE\tFALSE（直接設定された権限を取り除く。エンタープライズ版のみ）" + "\r\n" +
                "\t終了コード：0=見つからない（一覧）・成功（取り除く）、4=見つかった（一覧）、3=行数の上限で打ち切り、1=異常終了、2=未実行" + "\r\n" +
                "" +                             "\r\n" +
                "(6)不要ユーザーの検査と権限の削除" + "\r\n" +
                "FADCMD.EXE /unused 権限出力.xlsx [/disabled opt][/days opt][/ou opt][/accounts opt][/file opt][/remove opt]" + "\r\n" +
                "\t/disabled\tTRUE/FALSE\tTRUE（無効なアカウント）" + "\r\n" +
                "\t/days\t\t日数\t\t180（この日数以上ログオンしていない。0=使わない）" + "\r\n" +
                "\t/ou\t\tOU\t\t（この OU にあるアカウント。例: OU=退職者,DC=vega,DC=local または 退職者）" + "\r\n" +
                "\t/accounts\tアカウント\t（手で指定。; で区切る）" + "\r\n" +
                "\t/file\t\t出力ファイル\tカレントフォルダー" + "\r\n" +
                "\t/remove\t\tTRUE/FALSE\tFALSE（候補すべての直接設定された権限を取り除く。エンタープライズ版のみ）" + "\r\n" +
                "\t終了コード：0=候補なし（一覧）・成功（取り除く）、4=候補あり（一覧）、3=行数の上限で打ち切り、1=異常終了、2=未実行");

			// 1253 to 1263 caption the account search: the key to search by, the depth of group
			// expansion (normal, one level, any level) and the match mode (exact, forward,
			// partial).
			Lib.Messages.SetMessage(1253, "Search Key", "検索キー");
			Lib.Messages.SetMessage(1254, "NTAccount", "アカウント");
			Lib.Messages.SetMessage(1255, "DisplayName", "表示名");
			Lib.Messages.SetMessage(1256, "Search Type", "階層タイプ");

			Lib.Messages.SetMessage(1257, "Normal", "通常");
			Lib.Messages.SetMessage(1258, "Recurcive1", "1階層");
			Lib.Messages.SetMessage(1259, "RecurciveAny", "任意階層");

			Lib.Messages.SetMessage(1260, "Match", "一致");
			Lib.Messages.SetMessage(1261, "Forward", "前方");
			Lib.Messages.SetMessage(1262, "Partial", "部分");
			Lib.Messages.SetMessage(1263, "Target Row Position", "展開する行位置");

			// 1264 to 1266 cover share permissions: 1264 reports the failure, while 1265 and 1266
			// label the NTFS and share views.
			Lib.Messages.SetMessage(1264, "Could not get share folder permission.", "共有アクセス権が取得できませんでした。");
			Lib.Messages.SetMessage(1265, "NTFS", "NTFS");
			Lib.Messages.SetMessage(1266, "Share", "共有");

			// 1267 to 1273 are the owner choices of Take Ownership: the current user, or the
			// Administrators group or Administrator account, either domain or local.
			Lib.Messages.SetMessage(1267, "Take Ownership", "所有権取得");
			Lib.Messages.SetMessage(1268, "Account to become the owner", "所有者にするアカウント");
			Lib.Messages.SetMessage(1269, "Current User", "現在のユーザー");
			Lib.Messages.SetMessage(1270, "Domain Administrators group", "ドメインの Administrators グループ");
			Lib.Messages.SetMessage(1271, "Domain Administrator", "ドメインの Administrator");
			Lib.Messages.SetMessage(1272, "Local Administrators group", "ローカルの Administrators グループ");
			Lib.Messages.SetMessage(1273, "Local Administrator", "ローカルの Administrator");

			Lib.Messages.SetMessage(MESSAGE_0000001301_LDAPPassword_Title, "Regist LDAP Password", "LDAP パスワード登録");
			Lib.Messages.SetMessage(MESSAGE_0000001302_LDAPPassword_TestConnect, "Test Connect", "接続テスト");
			// The English starts with a line break and the Japanese does not, so the two render
			// with different leading blank lines.
			Lib.Messages.SetMessage(MESSAGE_0000001303_LDAPPassword_TestConnect_OK, "\r\nThe LDAP connection test was successful.", "LDAPの接続テストが成功しました。");
			Lib.Messages.SetMessage(MESSAGE_0000001304_LDAPPassword_TestConnect_NG, "\r\nThe LDAP connection test failed.", "LDAPの接続テストが失敗しました。");
			Lib.Messages.SetMessage(MESSAGE_0000001305_LDAPPassword_Description,
				"Set the access rights to AD.\r\n\r\nExample: If the PC is logged in to the 'vega.local' domain, but does not have access rights to the 'moon.local' AD, set it as follows.\r\n- DNS domain name: moon.local\r\n- User ID: moon\\abc *This is also OK: moon.local\\abc\r\n- Password: Password123",
				"ADへのアクセス権限を設定します。\r\n\r\n例：PCが、'vega.local'ドメインにログインしていて、  'moon.local' のADへのアクセス権限がない場合に、以下のように設定します。\r\n- DNS Domain Name : moon.local\r\n- User ID: moon\\abc   ※こちらでもよい：moon.local\\abc\r\n- Password: Password123");


			// 10016 to 10019 serve the license key dialog: already registered, end, the prompt for
			// the key, and the removal question.
			Lib.Messages.SetMessage(10016, "Already registered", "登録済みです。");
			Lib.Messages.SetMessage(10017, "End", "終了");
			Lib.Messages.SetMessage(10018, "Enter your 'Version 1' license key.", "'バージョン 1' のライセンスキーを入力してください");
			Lib.Messages.SetMessage(10019, "Do you remove the license key?", "ライセンスを解除しますか？");
			// 10051 to 10053 are license states. 10052 ends with 'to ' in English and '=' in
			// Japanese so the trial end date follows. 10053 reads Empty in both languages.
			Lib.Messages.SetMessage(10051, "Free Edition", "フリー エディション");
			Lib.Messages.SetMessage(10052, "Free Trial to ", "フリートライアル 試用期限=");
			Lib.Messages.SetMessage(10053, "Empty", "Empty");
			// 10054 and 10055 wrap an edition name. The Japanese closing 」 pairs with the 「 in
			// 10054.
			Lib.Messages.SetMessage(10054, "This is the only function of ", "この機能は「");
			Lib.Messages.SetMessage(10055, ".", "」の機能です。");
			// 10060 and 10061 report folders and files that cannot be read. The Japanese of 10062
			// begins with へ, so the target that was denied goes in front of it.
			Lib.Messages.SetMessage(10060, "Directoriy can not be read.", "ディレクトリーが読み込めません。");
			Lib.Messages.SetMessage(10061, "File can not be read.", "ファイルが読み込めません。");
			Lib.Messages.SetMessage(10062, "Access denied.", "へのアクセスが拒否されました。");
			Lib.Messages.SetMessage(10063, "Access is denied due to invalid credentials.", "許可されていない操作を実行しようとしました。");
			// 10070 refuses an update because the user does not own the item; the ownership texts
			// 368 to 373 belong to the action that takes it.
			Lib.Messages.SetMessage(10070, "Can not update because you do not have ownership.", "所有権がないため更新できません。");
			// 10080 to 10082 are option captions. The OU filter in 10082 uses the same slash form,
			// RootOU/SubOU, as tooltip 10461.
			Lib.Messages.SetMessage(10080, "Run as Administrator", "管理者として実行");
			Lib.Messages.SetMessage(10081, "Long path support", "ロングパス対応");
			Lib.Messages.SetMessage(10082, "Filter OU (e.g.:RootOU/SubOU)", "フィルター OU (例:RootOU/SubOU)");

			Lib.Messages.SetMessage(MESSAGE_0000010090_ReverseLookup, "Reverse Lookup (User)", "逆引き(ユーザ)");
			Lib.Messages.SetMessage(10091, "ReverseLookup(User)", "逆引き(ユーザ)");
			// 10092 and 10111 are the two headings of the reverse-lookup sheet, without and with
			// inherited-only permissions. 10109 and 10112 are the matching legends, and only 10112
			// explains 'Inherited only', the value 10107.
			Lib.Messages.SetMessage(10092, "Reverse lookup (user): folders / files on which each account has permissions set directly (permissions only inherited from the parent folder are omitted)", "逆引き(ユーザ)：アカウントごとに、権限が直接設定されているフォルダー／ファイルの一覧（親フォルダーから引き継いだだけの権限は省略）");
			// 10093 ends with 'Rows: ' so the row count follows. 10113 is the command-line form
			// and names exit code 3, which help 1252 lists as truncation.
			Lib.Messages.SetMessage(10093, "The number of rows exceeded the limit, so the output was truncated. Rows: ", "行数が上限を超えたため、出力を打ち切りました。行数：");
			Lib.Messages.SetMessage(10094, "Failed to output the reverse lookup (user) sheet. ", "逆引き(ユーザ)シートの出力に失敗しました。");
			// 10095 to 10103 are reverse-lookup column headers. 10104 to 10108 are cell values for
			// the type (folder or file) and the grant method.
			Lib.Messages.SetMessage(10095, "No", "No");
			Lib.Messages.SetMessage(10096, "Account", "アカウント");
			Lib.Messages.SetMessage(10097, "Display Name", "表示名");
			Lib.Messages.SetMessage(10098, "Full Path", "フルパス");
			Lib.Messages.SetMessage(10099, "Type", "種別");
			Lib.Messages.SetMessage(10100, "Permission", "権限");
			Lib.Messages.SetMessage(10101, "Grant", "付与方法");
			Lib.Messages.SetMessage(10102, "Deny", "拒否");
			Lib.Messages.SetMessage(10103, "FAD Row", "FAD行");
			Lib.Messages.SetMessage(10104, "Folder", "フォルダー");
			Lib.Messages.SetMessage(10105, "File", "ファイル");
			Lib.Messages.SetMessage(10106, "Set directly", "直接設定");
			Lib.Messages.SetMessage(10107, "Inherited only", "継承のみ");
			Lib.Messages.SetMessage(10108, "Set directly + inherited", "直接設定＋継承");
			Lib.Messages.SetMessage(10109, "Grant  Set directly: only permissions set directly on the folder / file  /  Set directly + inherited: both permissions set directly and permissions inherited from the parent folder", "付与方法　直接設定：そのフォルダー／ファイルに直接設定された権限だけ　／　直接設定＋継承：直接設定された権限と、親フォルダーから引き継いだ権限の両方");
			Lib.Messages.SetMessage(10113, "Command completed, but the output was truncated because the number of rows exceeded the limit. (Exit code 3)", "コマンドは終了しましたが、行数が上限を超えたため出力を打ち切りました。（終了コード 3）");

			// 10120 ends with ' : ' in English and '：' in Japanese so the file path follows.
			Lib.Messages.SetMessage(10120, "The FAD sheet was not found. (The file is not an authority output of FAD.) : ", "FAD シートが見つかりません（FAD の権限出力のファイルではありません）：");

			// 10121 to 10152 belong to the audit report that compares two authority outputs: sheet
			// names, header labels, and the added, removed and changed kinds.
			Lib.Messages.SetMessage(10121, "Summary", "概要");
			Lib.Messages.SetMessage(10122, "Changes", "差分");
			Lib.Messages.SetMessage(10123, "Audit report (changes in permissions)", "監査レポート（権限の差分）");
			Lib.Messages.SetMessage(10124, "Previous", "前回");
			Lib.Messages.SetMessage(10125, "Current", "今回");
			Lib.Messages.SetMessage(10126, "File", "ファイル");
			Lib.Messages.SetMessage(10127, "Output date", "出力日時");
			Lib.Messages.SetMessage(10128, "Target folder", "対象フォルダー");
			Lib.Messages.SetMessage(10129, "Added", "追加");
			Lib.Messages.SetMessage(10130, "Removed", "削除");
			Lib.Messages.SetMessage(10131, "Changed", "変更");
			Lib.Messages.SetMessage(10132, "Permission", "権限");
			Lib.Messages.SetMessage(10133, "Owner", "所有者");
			Lib.Messages.SetMessage(10134, "Inheritance", "継承");
			Lib.Messages.SetMessage(10135, "Folder / file", "フォルダー・ファイル");
			Lib.Messages.SetMessage(10136, "Total", "合計");
			// 10137 and 10138 are the two notes on inherited-only changes; they match the
			// /diffinherited option and the check box 10157.
			Lib.Messages.SetMessage(10137, "Changes in permissions only inherited from the parent folder are not listed (except for folders whose inheritance setting changed).", "親フォルダーから引き継いだだけの権限（継承のみ）の変化は出していません（継承の設定を変えたフォルダーでは出します）。");
			Lib.Messages.SetMessage(10138, "Changes in permissions only inherited from the parent folder are also listed.", "親フォルダーから引き継いだだけの権限（継承のみ）の変化も出しています。");
			// 10139 ends with ': ' so the differing target folders follow.
			Lib.Messages.SetMessage(10139, "The target folders are different. : ", "対象フォルダーが違います：");
			Lib.Messages.SetMessage(10141, "Kind", "区分");
			Lib.Messages.SetMessage(10142, "Target", "対象");
			// 10149 to 10151 describe a folder's inheritance: inherited, inherited plus added, or
			// not inherited.
			Lib.Messages.SetMessage(10149, "Inherited", "継承");
			Lib.Messages.SetMessage(10150, "Inherited + added", "継承＋追加");
			Lib.Messages.SetMessage(10151, "Not inherited", "継承なし");
			Lib.Messages.SetMessage(10152, "There are no changes.", "差分はありません。");

			// 10153 to 10168 caption the audit-report dialog. 10161 and 10166 end with a colon or
			// a space so the number of changes follows.
			Lib.Messages.SetMessage(10153, "Audit Report (Changes in Permissions)...", "権限の差分（監査レポート）...");
			Lib.Messages.SetMessage(10154, "Previous authority output", "前回の権限出力");
			Lib.Messages.SetMessage(10155, "Current authority output", "今回の権限出力");
			Lib.Messages.SetMessage(10156, "Report to create", "作成するレポート");
			Lib.Messages.SetMessage(10157, "Also list changes in inherited permissions", "継承の変化も出す");
			Lib.Messages.SetMessage(10158, "Create", "作成");
			Lib.Messages.SetMessage(10159, "Browse...", "参照...");
			Lib.Messages.SetMessage(10160, "Creating...", "作成中…");
			Lib.Messages.SetMessage(10161, "The audit report was created. Changes: ", "監査レポートを作成しました。差分：");
			Lib.Messages.SetMessage(10162, "Do you want to open it?", "開きますか？");
			Lib.Messages.SetMessage(10163, "Specify the previous and current authority outputs and the report to create.", "前回と今回の権限出力、作成するレポートを指定してください。");
			// This is a file-dialog filter with one description|pattern pair. The pattern half
			// must stay *.xlsx in both languages.
			Lib.Messages.SetMessage(10164, "Excel files (*.xlsx)|*.xlsx", "Excel ファイル (*.xlsx)|*.xlsx");
			Lib.Messages.SetMessage(10165, "Close", "閉じる");
			Lib.Messages.SetMessage(10166, "Audit report: changes ", "監査レポート：差分 ");
			Lib.Messages.SetMessage(10167, "Specify the previous and current authority outputs (xlsx).", "前回と今回の権限出力（xlsx）を指定してください。");
			// 10168 is the description of the audit dialog. It refers to the Output tab, whose
			// caption is 10 or 401 (出力), so the quoted tab name must follow that caption.
			Lib.Messages.SetMessage(10168, "Compares two authority outputs (xlsx files created on the Output tab) and creates a report listing the changes in permissions, owners, and inheritance (added / removed / changed)." + "\r\n" + "Nothing on the folders is changed.",
				"「出力」タブで作った権限出力（xlsx）を 2 つ比べて、権限・所有者・継承の変化（追加・削除・変更）を一覧にしたレポートを作成します。" + "\r\n" + "フォルダーの権限は何も変更しません。");

			// 10170 to 10198 belong to the effective-access report. 10173 opens '(user: ' and
			// 10174 closes it, with an ASCII ')' in English and a full-width '）' in Japanese to
			// match how each language opens it.
			Lib.Messages.SetMessage(10170, "Effective Access of User...", "ユーザーの実効アクセス...");
			Lib.Messages.SetMessage(10171, "EffectiveAccess", "実効アクセス");
			Lib.Messages.SetMessage(10172, "TargetAccounts", "対象のアカウント");
			Lib.Messages.SetMessage(10173, "Effective access: folders / files on which the user or the groups of the user have permissions (user: ", "実効アクセス：ユーザー本人または所属するグループに権限があるフォルダー／ファイルの一覧（ユーザー：");
			Lib.Messages.SetMessage(10174, ")", "）");
			Lib.Messages.SetMessage(10175, "Effective access of user", "ユーザーの実効アクセス");
			Lib.Messages.SetMessage(10176, "Authority output: ", "権限出力：");
			Lib.Messages.SetMessage(10177, "Via (account)", "経由（アカウント）");
			// 10178 and 10179 state the limits of the check. Local groups of the file server are
			// not counted, and when AD cannot be read only the user and the groups everyone
			// belongs to are used; 10183 names that last kind.
			Lib.Messages.SetMessage(10178, "Membership of local groups on the file server is not considered (it is considered when the file server is a domain controller).", "ファイルサーバーのローカルグループ（サーバー内のグループ）のメンバーシップは考慮していません（ファイルサーバーがドメインコントローラーの場合は考慮しています）。");
			Lib.Messages.SetMessage(10179, "Could not get the groups of the user from AD. Only the user and the groups that everyone belongs to are checked. : ", "AD からユーザーの所属グループを取得できませんでした。ユーザー本人と、全員が属するグループだけで調べています：");
			Lib.Messages.SetMessage(10180, "The account was not found. : ", "アカウントが見つかりません：");
			Lib.Messages.SetMessage(10181, "User", "ユーザー本人");
			Lib.Messages.SetMessage(10182, "Group", "所属グループ");
			Lib.Messages.SetMessage(10183, "Everyone", "全員が属するグループ");
			Lib.Messages.SetMessage(10184, "Lists the folders / files on which the user has permissions, directly or through groups (including nested groups), from an authority output (xlsx file created on the Output tab)." + "\r\n" + "Nothing on the folders is changed.",
				"指定したユーザーが、本人または所属するグループ（入れ子を含む）を通して権限を持つフォルダー／ファイルを、「出力」タブで作った権限出力（xlsx）から一覧にします。" + "\r\n" + "フォルダーの権限は何も変更しません。");
			Lib.Messages.SetMessage(10186, "Permissions only inherited from the parent folder are not listed.", "親フォルダーから引き継いだだけの権限（継承のみ）は出していません。");
			Lib.Messages.SetMessage(10187, "Permissions only inherited from the parent folder are also listed.", "親フォルダーから引き継いだだけの権限（継承のみ）も出しています。");
			// 10188 shows the account format: domain and user joined by one backslash, written \\
			// in the source.
			Lib.Messages.SetMessage(10188, "Account (e.g. VEGA\\taro)", "アカウント（例：VEGA\\taro）");
			Lib.Messages.SetMessage(10189, "Authority output to read", "読み込む権限出力");
			Lib.Messages.SetMessage(10190, "Also list inherited permissions", "継承のみの権限も出す");
			// 10191 and 10193 end with 'Rows: ' or 'rows ' so the count follows.
			Lib.Messages.SetMessage(10191, "The effective access was created. Rows: ", "実効アクセスを作成しました。行数：");
			Lib.Messages.SetMessage(10192, "Specify the account, the authority output, and the report to create.", "アカウント、権限出力、作成するレポートを指定してください。");
			Lib.Messages.SetMessage(10193, "Effective access: rows ", "実効アクセス：行数 ");
			Lib.Messages.SetMessage(10194, "Specify the account and the authority output (xlsx).", "アカウントと権限出力（xlsx）を指定してください。");
			Lib.Messages.SetMessage(10195, "No folders / files were found on which the user has permissions.", "ユーザーに権限があるフォルダー／ファイルはありませんでした。");
			Lib.Messages.SetMessage(10196, "Report to create", "作成するレポート");
			// 10197 and 10198 start with three spaces in English and a full-width space in
			// Japanese, so they can be appended after other text on the same line.
			Lib.Messages.SetMessage(10197, "   Target folder: ", "　対象フォルダー：");
			Lib.Messages.SetMessage(10198, "   Output date: ", "　出力日時：");

			// 10200 to 10244 belong to listing and removing deleted accounts. 10203 restricts the
			// list to domain SIDs starting with S-1-5-21-. 10213 says that only SIDs whose status
			// is 'Deleted' (10210) are removed, while SIDs of a domain that cannot be queried
			// (10211) are kept.
			Lib.Messages.SetMessage(10200, "Deleted Accounts (List and Remove)...", "削除済みアカウントの一覧と削除...");
			Lib.Messages.SetMessage(10201, "DeletedAccounts", "削除済みアカウント");
			Lib.Messages.SetMessage(10202, "Deleted accounts: permissions and owners of SIDs that cannot be converted to a name", "削除済みアカウント：名前に変換できない SID（削除済みのアカウント）の権限と所有者の一覧");
			Lib.Messages.SetMessage(10203, "Only SIDs of domain accounts (S-1-5-21-) are listed. Permissions only inherited from the parent folder are not listed. Owners are listed but not changed.", "ドメインのアカウントの SID（S-1-5-21-）だけを対象にしています。継承のみの権限は出していません。所有者は一覧に出すだけで変更しません。");
			Lib.Messages.SetMessage(10204, "Permissions of deleted SIDs set directly on the folders / files were removed (see the Result column).", "削除済みの SID の、直接設定された権限を取り除きました（結果の列を参照）。");
			Lib.Messages.SetMessage(10205, "Nothing has been changed (list only).", "一覧だけで、何も変更していません。");
			// 10206 and 10207 head the status and result columns; 10204 and 10328 both point the
			// user to the result column by name.
			Lib.Messages.SetMessage(10206, "Status", "状態");
			Lib.Messages.SetMessage(10207, "Result", "結果");
			Lib.Messages.SetMessage(10208, "No permissions or owners of deleted accounts were found.", "削除済みアカウントの権限・所有者は見つかりませんでした。");
			Lib.Messages.SetMessage(10209, "Errors: ", "エラー：");

			Lib.Messages.SetMessage(10210, "Deleted", "削除済み");
			Lib.Messages.SetMessage(10211, "Cannot be confirmed (the domain cannot be queried)", "確認できない（ドメインに問い合わせできない）");
			Lib.Messages.SetMessage(10212, "Can be converted to a name now", "今は名前に変換できる");
			Lib.Messages.SetMessage(10213, "Only SIDs whose status is \"Deleted\" are removed. SIDs of a domain that cannot be queried are not removed.", "取り除くのは、状態が「削除済み」の SID だけです。ドメインに問い合わせできない SID は取り除きません。");
			Lib.Messages.SetMessage(10214, "Removed", "取り除いた");
			Lib.Messages.SetMessage(10215, "Error: ", "エラー：");
			Lib.Messages.SetMessage(10216, "Deleted accounts (list and remove)", "削除済みアカウントの一覧と削除");
			Lib.Messages.SetMessage(10217, "Remove the permissions found (only permissions set directly)", "見つかった権限を取り除く（直接設定された権限のみ）");
			// 10218 to 10220 form one confirmation. 10218 ends with the folder/file label, 10219
			// with the permission label, and 10220 starts with a line break before the question.
			// For 4 folders and 9 permissions, the English reads '...Folders / files: 4
			// Permissions: 9', then a new line.
			Lib.Messages.SetMessage(10218, "Permissions of deleted accounts will be removed. Folders / files: ", "削除済みアカウントの権限を取り除きます。フォルダー／ファイル：");
			Lib.Messages.SetMessage(10219, "   Permissions: ", "　権限：");
			Lib.Messages.SetMessage(10220, "\r\nThis cannot be undone. Do you want to continue?", "\r\n元に戻せません。よろしいですか？");
			// 10221, 10222 and 10224 end with a label so that a count follows.
			Lib.Messages.SetMessage(10221, "The list was created. Items: ", "一覧を作成しました。件数：");
			Lib.Messages.SetMessage(10222, "   Removed: ", "　取り除いた権限：");
			Lib.Messages.SetMessage(10223, "Specify the authority output (xlsx).", "権限出力（xlsx）を指定してください。");
			Lib.Messages.SetMessage(10224, "Deleted accounts: items ", "削除済みアカウント：件数 ");

			// 10225 is the command-line refusal of /remove outside the Enterprise Edition, as help
			// 1252 notes for both /orphan and /unused.
			Lib.Messages.SetMessage(10225, "Removing permissions from the command line is a feature of the Enterprise Edition.", "コマンドラインでの権限の削除は、エンタープライズ版の機能です。");
			Lib.Messages.SetMessage(10226, "There are no permissions that can be removed. Only the list is created.", "取り除ける権限はありません。一覧だけを作成します。");

			// 10227 follows the same steps as 10344, but for deleted accounts: list first, then
			// remove with 'Remove...' (10229) after typing a number.
			Lib.Messages.SetMessage(10227, "Lists the permissions and owners left for deleted accounts (SIDs that cannot be converted to a name) from an authority output (xlsx file created on the Output tab). Nothing is changed by checking." + "\r\n" + "After checking the list, you can remove the permissions from the folders with \"Remove...\" (you confirm by entering a number).",
				"削除されたアカウント（名前に変換できない SID）に残っている権限と所有者を、「出力」タブで作った権限出力（xlsx）から一覧にします。調べるだけでは何も変更しません。" + "\r\n" + "一覧を確かめたあと、「取り除く...」でフォルダーから権限を取り除けます（番号を入力して確認します）。");
			Lib.Messages.SetMessage(10228, "Check", "調べる");
			Lib.Messages.SetMessage(10229, "Remove...", "取り除く...");
			Lib.Messages.SetMessage(10230, "Save the list...", "一覧を保存...");
			Lib.Messages.SetMessage(10231, "Save the removal report...", "削除レポートを保存...");
			// 10232 narrows the list to items that can be removed; 10234 is the matching 'To
			// remove' label.
			Lib.Messages.SetMessage(10232, "Show only the permissions to be removed", "取り除く対象だけを表示");

			// 10233 takes three counts: items found, permissions that can be removed, and their
			// folders/files. With 20, 15 and 6 it reads 'Found: 20   Permissions that can be
			// removed: 15 (folders / files: 6)'.
			Lib.Messages.SetMessage(10233, "Found: {0}   Permissions that can be removed: {1} (folders / files: {2})   Nothing has been changed yet.", "見つかった件数：{0}　　取り除ける権限：{1}（フォルダー／ファイル：{2}）　　まだ何も変更していません。");
			Lib.Messages.SetMessage(10234, "To remove", "取り除く対象");
			Lib.Messages.SetMessage(10235, "Confirm removal", "取り除く前の確認");
			// This is the same four-digit confirmation as 10352, without the account count. {0} is
			// folders/files and {1} is permissions.
			Lib.Messages.SetMessage(10236, "The permissions of deleted accounts will be removed from the actual folders / files.\r\nFolders / files: {0}   Permissions: {1}\r\n\r\nThis cannot be undone. To continue, enter the 4-digit number below.", "削除済みアカウントの権限を、実際のフォルダー／ファイルから取り除きます。\r\nフォルダー／ファイル：{0}　　権限：{1}\r\n\r\n元に戻せません。続ける場合は、下の 4 桁の番号を入力してください。");
			// 10237 labels the box where the four-digit number asked for by 10236 or 10352 is
			// typed.
			Lib.Messages.SetMessage(10237, "Number:", "番号：");
			// 10238 takes the removed count, the error count and the report path. 10243 is the
			// variant for when the report could not be saved, and it names the button 10231, so
			// both must use the same 'Save the removal report...' wording.
			Lib.Messages.SetMessage(10238, "Removed: {0}   Errors: {1}   The removal report was saved: {2}\r\nTo see the current state, output the permissions again on the Output tab.", "取り除いた権限：{0}　　エラー：{1}　　削除レポートを保存しました：{2}\r\n今の状態を確かめるには、「出力」タブでもう一度出力してください。");
			Lib.Messages.SetMessage(10239, "Cancel", "キャンセル");
			Lib.Messages.SetMessage(10240, "Checking...", "調べています…");
			Lib.Messages.SetMessage(10241, "Removing... Do not close this window.", "取り除いています…この画面を閉じないでください。");
			Lib.Messages.SetMessage(10242, "Saved.", "保存しました。");
			Lib.Messages.SetMessage(10243, "Removed: {0}   Errors: {1}\r\nThe removal report could not be saved automatically. Save it with \"Save the removal report...\".", "取り除いた権限：{0}　　エラー：{1}\r\n削除レポートを自動で保存できませんでした。「削除レポートを保存...」で保存してください。");
			Lib.Messages.SetMessage(10244, "Removed", "取り除きました");

			// 10250 to 10266 are labels of the permission detail view. 10254 to 10260 repeat the
			// basic permissions of 325 to 330 with List folder contents added, and 10264 to 10266
			// repeat some of them again under new ids.
			Lib.Messages.SetMessage(10250, "Inherited from", "継承元");
			Lib.Messages.SetMessage(10251, "Access", "アクセス");
			Lib.Messages.SetMessage(10252, "None", "なし");
			Lib.Messages.SetMessage(10253, "Parent Object", "親オブジェクト");
			Lib.Messages.SetMessage(10254, "Full control", "フル コントロール");
			Lib.Messages.SetMessage(10255, "Modify", "変更");
			Lib.Messages.SetMessage(10256, "Read & execute", "読み取りと実行");
			Lib.Messages.SetMessage(10257, "List folder contents", "フォルダーの内容の一覧表示");
			Lib.Messages.SetMessage(10258, "Read", "読み取り");
			Lib.Messages.SetMessage(10259, "Write", "書き込み");
			Lib.Messages.SetMessage(10260, "Special", "特殊");
			Lib.Messages.SetMessage(10261, "Inherited", "継承");
			Lib.Messages.SetMessage(10262, "Type", "種類");
			Lib.Messages.SetMessage(10263, "Kind", "種別");
			Lib.Messages.SetMessage(10264, "Special", "特殊");
			Lib.Messages.SetMessage(10265, "Full control", "フル コントロール");
			Lib.Messages.SetMessage(10266, "Read & execute", "読み取りと実行");

			// 10270 to 10272 are shortcut-menu items, and 10273 titles the list of items that
			// could not be applied.
			Lib.Messages.SetMessage(10270, "Open", "開く");
			Lib.Messages.SetMessage(10271, "Open in Explorer", "Explorer で開く");
			Lib.Messages.SetMessage(10272, "Properties", "プロパティ");
			Lib.Messages.SetMessage(10273, "Items that could not be applied", "反映できなかった項目");

			// 10274 to 10276 label the LDAP password fields that 1305 describes.
			Lib.Messages.SetMessage(10274, "DNS domain name (e.g. example.com)", "DNS ドメイン名（例: example.com）");
			Lib.Messages.SetMessage(10275, "User ID (e.g. moon\\abc)", "ユーザー ID（例: moon\\abc）");
			Lib.Messages.SetMessage(10276, "Password", "パスワード");
			Lib.Messages.SetMessage(10277, "The folder or file was not found.", "フォルダーまたはファイルが見つかりません。");
			// 10278 is the hint of the path box. In the source, C:\\Share shows as C:\Share and
			// \\\\server\\share shows as \\server\share.
			Lib.Messages.SetMessage(10278, "Type a path and press Enter (e.g. C:\\Share, \\\\server\\share)", "パスを入力して Enter で移動（例: C:\\共有、\\\\サーバー\\共有）");
			Lib.Messages.SetMessage(10279, "Domain servers", "ドメインのサーバー");
			// 10280 points to Network > Connect, the captions 18 and 19, so renaming either of
			// those means changing this text.
			Lib.Messages.SetMessage(10280, "No servers were found in Active Directory (or Active Directory could not be searched). Use Network > Connect to add a server.", "Active Directory にサーバーが見つかりませんでした（または検索できませんでした）。ネットワーク > 接続 から追加してください。");
			// 10281 to 10292 serve the log menu: its caption with key G, detailed logging, the log
			// folder, and saving the log for support, either masked (10287) or as is (10288).
			Lib.Messages.SetMessage(10281, "Log(&G)", "ログ(&G)");
			Lib.Messages.SetMessage(10282, "Record a detailed log (for troubleshooting)", "詳しいログを記録する（トラブル調査用）");
			Lib.Messages.SetMessage(10283, "Open the log folder", "ログのフォルダーを開く");
			Lib.Messages.SetMessage(10284, "Detailed log: ON", "詳細ログ: 記録中");
			// This header is a tab-separated row, eight columns in both languages. Each log line
			// must put its fields in this order.
			Lib.Messages.SetMessage(10285, "Time\tLevel\tThread\tLocation\tMessage\tException\tException message\tStack trace", "日時\t種類\tスレッド\t場所\t内容\t例外\t例外のメッセージ\tスタックトレース");
			// This header is a tab-separated row with three columns, code, kind and original name,
			// in both languages.
			Lib.Messages.SetMessage(10286, "Code\tKind\tOriginal name (keep this file on this PC. Do not send it.)", "記号\t種類\t元の名前（このファイルはこの PC に残し、送らないでください）");
			Lib.Messages.SetMessage(10287, "Save the log for support (names hidden)...", "サポート用のログを保存（名前を伏せる）...");
			Lib.Messages.SetMessage(10288, "Save the log for support (as is)...", "サポート用のログを保存（そのまま）...");
			// 10289 takes two paths, {0} the saved log and {1} the code table; 10290 takes only
			// the saved log path.
			Lib.Messages.SetMessage(10289, "The log for support was saved.\r\n{0}\r\n\r\nUser, group, folder, server and domain names were replaced with codes (please check the content before sending).\r\nThe table of codes was saved on this PC. Do not send it:\r\n{1}", "サポート用のログを保存しました。\r\n{0}\r\n\r\nユーザー・グループ・フォルダー・サーバー・ドメインの名前は記号に置き換えました（送る前に内容をご確認ください）。\r\n記号の対応表はこの PC に保存しました。これは送らないでください：\r\n{1}");
			Lib.Messages.SetMessage(10290, "The log for support was saved.\r\n{0}\r\n\r\nIt contains user, group and folder names as they are.", "サポート用のログを保存しました。\r\n{0}\r\n\r\nユーザー・グループ・フォルダーの名前がそのまま含まれます。");
			// 10291 refers to Tool > Log, the captions 28 and 10281, so renaming either means
			// changing this text.
			Lib.Messages.SetMessage(10291, "Detailed logging was started. Repeat the operation that has the problem, then save the log for support from Tool > Log.\r\nTurn it off when the investigation is finished (the log becomes larger).", "詳しいログの記録を始めました。問題の操作をもう一度行ってから、ツール > ログ からサポート用のログを保存してください。\r\n調査が終わったらオフにしてください（ログが大きくなります）。");
			// This is a file-dialog filter. The pattern *.zip must be the same in both languages.
			Lib.Messages.SetMessage(10292, "FAD log (*.zip)|*.zip", "FAD のログ (*.zip)|*.zip");

			// 10293 to 10297 describe the 'Output inherited' option and the 'Always output levels'
			// count. 10297 counts the target folder as level 1, so with a count of 2 the target
			// and its direct children are always output.
			Lib.Messages.SetMessage(10293, "Output inherited", "継承出力");
			Lib.Messages.SetMessage(10294, "Always output levels", "常に出す階層");
			Lib.Messages.SetMessage(10295, "Output inherited: off (always output levels)", "継承出力: オフ（常に出す階層）");
			// 10296 warns that the audit report lists no added or removed items when either output
			// was made with 'Output inherited' off.
			Lib.Messages.SetMessage(10296, "One of the authority outputs was created with \"Output inherited\" off, so added / removed folders / files are not listed.", "「継承出力」をオフにして作った権限出力があるため、フォルダー・ファイルの追加・削除は出していません。");
			Lib.Messages.SetMessage(10297, "When \"Output inherited\" is unchecked, folders / files that only inherit the permissions of the parent folder are not output below \"Always output levels\" (the target folder is level 1). Fewer rows.", "オフにすると、親フォルダーと同じ権限（継承のみ）のフォルダー・ファイルを、「常に出す階層」より下では出しません（対象フォルダーが 1）。行数が減ります。");

			// 10298 to 10300 are group captions of the output page: rows, columns and extra
			// sheets.
			Lib.Messages.SetMessage(10298, "Rows", "出す範囲");
			Lib.Messages.SetMessage(10299, "Columns", "出す項目");
			Lib.Messages.SetMessage(10300, "Extra sheets", "追加のシート");

            Lib.Messages.SetMessage(MESSAGE_0000010110_ReverseLookupInherited, "Reverse inherited", "逆引きの継承を出す");
            // 10111 and 10112 complete the inherited variant registered just above through
            // MESSAGE_0000010110_ReverseLookupInherited.
            Lib.Messages.SetMessage(10111, "Reverse lookup (user): folders / files on which each account has permissions (including permissions only inherited from the parent folder)", "逆引き(ユーザ)：アカウントごとに、権限が設定されているフォルダー／ファイルの一覧（親フォルダーから引き継いだだけの権限も含む）");
            Lib.Messages.SetMessage(10112, "Grant  Set directly: only permissions set directly on the folder / file  /  Set directly + inherited: both  /  Inherited only: only permissions inherited from the parent folder", "付与方法　直接設定：そのフォルダー／ファイルに直接設定された権限だけ　／　直接設定＋継承：その両方　／　継承のみ：親フォルダーから引き継いだ権限だけ");


			// Sheet view: saving and opening a workbook over Excel's limits, copy, filter popup, menu
			Lib.Messages.SetMessage(10362, "The workbook could not be opened with an associated program. It was saved here: ", "関連付けられたプログラムで開けませんでした。次の場所に保存しました：");
			Lib.Messages.SetMessage(10363, "The output is over the Excel limit, so it was saved as tab-separated text: ", "Excel の上限を超えたため、タブ区切りテキストで保存しました：");
			// A complete description|pattern pair for SaveFileDialog.Filter.
			Lib.Messages.SetMessage(10364, "Tab-separated text (*.tsv)|*.tsv", "タブ区切りテキスト (*.tsv)|*.tsv");
			// 1,048,576 and 16,384 in 10366 are 2 to the 20th and 2 to the 14th, the row and
			// column counts of an Excel sheet; 10365 and 10606 refer to the same limit without the
			// numbers.
			Lib.Messages.SetMessage(10365, "The output is over the Excel limit (rows or columns), so it cannot be opened in Excel. Save it as text instead.", "Excel の上限（行数または列数）を超えているため、Excel では開けません。テキストで保存してください。");
			Lib.Messages.SetMessage(10366, "The output is over the Excel limit (1,048,576 rows or 16,384 columns), so it is saved as tab-separated text.", "Excel の上限（1,048,576 行または 16,384 列）を超えているため、タブ区切りテキストで保存します。");
			// Progress and summary of the authority output. {0} is a count.
			Lib.Messages.SetMessage(10367, "    Not output (inherited only): {0}", "　　出力しなかった（継承のみ）：{0} 件");
			Lib.Messages.SetMessage(10368, "    Errors: {0}", "　　エラー：{0} 件");
			// Console summary: {0} folders / files visited, {1} rows.
			Lib.Messages.SetMessage(10369, "Output finished: {0} folders / files, {1} rows", "出力が終わりました：フォルダー・ファイル {0} 件、{1} 行");
			// 10371 is shown when a copy would cover too many cells. 10372 to 10375 are captions
			// of the column filter popup.
			Lib.Messages.SetMessage(10371, "Too many cells are selected to copy. Select fewer cells.", "コピーするセルが多すぎます。選ぶセルを減らしてください。");
			Lib.Messages.SetMessage(10372, "(Blanks)", "（空白）");
			Lib.Messages.SetMessage(10373, "(Select all)", "（すべて選択）");
			Lib.Messages.SetMessage(10374, "Cancel", "キャンセル");
			Lib.Messages.SetMessage(10375, "Clear", "クリア");

			// Disk usage
			Lib.Messages.SetMessage(10377, "Disk Usage", "ディスク使用量");
			// 10377 to 10399 belong to the disk usage view. 10378 says it reads the NTFS file
			// table and needs administrator rights; 10389 and 10390 are the two failures that
			// match those needs.
			Lib.Messages.SetMessage(10378, "Shows the space used by each folder of a drive, read from the drive's file table (NTFS; administrator rights are needed). Click a folder name to open it. The result can be saved and compared with an earlier saved result.", "ドライブのファイル テーブルを読み、フォルダーごとの使用量を表示します（NTFS。管理者の権限が必要です）。フォルダー名をクリックすると開きます。結果は保存して、前に保存した結果と比べられます。");
			Lib.Messages.SetMessage(10379, "Drive", "ドライブ");
			Lib.Messages.SetMessage(10380, "Scan", "スキャン");
			Lib.Messages.SetMessage(10381, "Save to Excel...", "Excel保存...");
			Lib.Messages.SetMessage(10382, "Compare with previous result...", "前回結果と比較...");
			Lib.Messages.SetMessage(10383, "Folder", "フォルダー");
			Lib.Messages.SetMessage(10384, "Size", "サイズ");
			Lib.Messages.SetMessage(10385, "Files", "ファイル数");
			Lib.Messages.SetMessage(10386, "Folders", "フォルダー数");
			// 10387 heads the change column. The next entry, 10388, formats its count with
			// {1:#,0}, which adds group separators and no decimals, so 1234567 entries read
			// 1,234,567 under a culture that groups with commas.
			Lib.Messages.SetMessage(10387, "Change", "前回との差");
			// {0} is the drive, {1} the number of entries read so far.
			Lib.Messages.SetMessage(10388, "Scanning {0}... ({1:#,0} entries read)", "{0} をスキャンしています…（{1:#,0} 件読み込み）");
			Lib.Messages.SetMessage(10389, "Access was denied. Run FAD as administrator to scan the drive.", "アクセスが拒否されました。ドライブをスキャンするには、FAD を管理者として実行してください。");
			Lib.Messages.SetMessage(10390, "The file table of the drive could not be read (an NTFS drive is needed).", "ドライブのファイル テーブルを読めませんでした（NTFS のドライブが必要です）。");
			// {0} drive, {1} used space (10428), {2} files, {3} folders, {4} seconds.
			Lib.Messages.SetMessage(10391, "Drive {0}:   Used: {1}   Files: {2}   Folders: {3}   Time: {4} s", "ドライブ {0}:　使用量：{1}　ファイル：{2}　フォルダー：{3}　時間：{4} 秒");
			// 10392 'New' is a value of the change column.
			Lib.Messages.SetMessage(10392, "New", "新規");
			// Save and open dialogs: workbook or tab-separated text.
			Lib.Messages.SetMessage(10393, "Excel workbook (*.xlsx)|*.xlsx|Tab-separated text (*.tsv)|*.tsv", "Excel ブック (*.xlsx)|*.xlsx|タブ区切りテキスト (*.tsv)|*.tsv");
			// 10393 holds two filter pairs, with the workbook as the first choice and
			// tab-separated text as the second. 10394 ends with a colon and space so the path
			// follows.
			Lib.Messages.SetMessage(10394, "Saved: ", "保存しました：");
			Lib.Messages.SetMessage(10395, "Path", "パス");
			// 10395 to 10397 are column headers of the saved result. 10396 and 10429 give sizes in
			// bytes.
			Lib.Messages.SetMessage(10396, "Size (bytes)", "サイズ（バイト）");
			Lib.Messages.SetMessage(10397, "Level", "階層");
			// {0} file compared with, {1} its scan time, {2} change of the whole drive.
			Lib.Messages.SetMessage(10398, "Compared with: {0} (scanned {1})   Change of the drive: {2}", "比較：{0}（{1} のスキャン）　ドライブの増減：{2}");
			Lib.Messages.SetMessage(10399, "The previous result could not be read.", "前回の結果を読み込めませんでした。");
			Lib.Messages.SetMessage(10400, "Copy", "コピー");
			Lib.Messages.SetMessage(10401, "Select All", "すべて選択");
			Lib.Messages.SetMessage(10402, "Zoom In", "拡大");
			Lib.Messages.SetMessage(10403, "Zoom Out", "縮小");
			Lib.Messages.SetMessage(10404, "Zoom 100%", "100% に戻す");

			// Password-protected files
			Lib.Messages.SetMessage(10405, "Password-Protected Files", "パスワード付きファイル");
			// 10405 to 10429 belong to the search for password-protected files. 10406 states that
			// files are only read, and 10408 to 10422 are the notes for each result.
			Lib.Messages.SetMessage(10406, "Searches a folder and its subfolders for files protected by a password (Office documents, PDF, ZIP). The files are only read, never changed. Offline files are skipped.", "フォルダーとその下のフォルダーから、パスワードで保護されたファイル（Office 文書、PDF、ZIP）を探します。ファイルは読むだけで、変更しません。オフラインのファイルは飛ばします。");
			Lib.Messages.SetMessage(10407, "Folder", "フォルダー");
			Lib.Messages.SetMessage(10409, "Show only protected files (and files that could not be judged)", "パスワード付き（と判定できなかったもの）だけを表示");
			Lib.Messages.SetMessage(10411, "Result", "判定");
			Lib.Messages.SetMessage(10412, "Note", "補足");
			Lib.Messages.SetMessage(10413, "Modified", "更新日時");
			// 10414 to 10417 are the four results: protected, not protected, damaged, or could not
			// be read. 10409 keeps the protected files and the ones that could not be judged.
			Lib.Messages.SetMessage(10414, "Protected", "パスワード付き");
			Lib.Messages.SetMessage(10415, "Not protected", "なし");
			Lib.Messages.SetMessage(10416, "Damaged file", "壊れたファイル");
			Lib.Messages.SetMessage(10417, "Could not be read", "読めない");
			Lib.Messages.SetMessage(10419, "Specify an existing folder.", "存在するフォルダーを指定してください。");
			// {0} files checked, {1} protected.
			Lib.Messages.SetMessage(10423, "Checking... {0} files checked, {1} protected", "調べています…　確認 {0} 件、パスワード付き {1} 件");
			// {0} checked, {1} protected, {2} unreadable, {3} seconds.
			Lib.Messages.SetMessage(10424, "Checked: {0}   Protected: {1}   Could not be read: {2}   Time: {3} s", "確認：{0} 件　パスワード付き：{1} 件　読めない：{2} 件　時間：{3} 秒");
			// 10425 and 10426 are suffixes appended after the summary 10424; each starts with
			// spaces.
			Lib.Messages.SetMessage(10425, "   Folders that could not be read: {0}", "　読めないフォルダー：{0} 件");
			Lib.Messages.SetMessage(10426, "   (cancelled)", "　（中断しました）");
			Lib.Messages.SetMessage(10427, "Size on disk", "ディスク上のサイズ");
			// {0} size on disk, {1} size.
			Lib.Messages.SetMessage(10428, "{0} (size {1})", "{0}（サイズ {1}）");
			Lib.Messages.SetMessage(10429, "Size on disk (bytes)", "ディスク上のサイズ（バイト）");

			// File hash
			Lib.Messages.SetMessage(10430, "File Hash", "ファイル ハッシュ");
			// This entry and those after it, up to 10448, belong to the file hash view. 10436 to
			// 10441 are the states of a file compared with the previous result.
			Lib.Messages.SetMessage(10431, "Computes the SHA-256 hash of every file in a folder. Compared with a previous result (a saved workbook), it lists files that were changed, added or deleted, also when only the content changed. Online-only files are not read.", "フォルダー内のすべてのファイルの SHA-256 ハッシュを求めます。前回の結果（保存したワークブック）と比べると、変更・追加・削除されたファイルを、内容だけの変更も含めて一覧にします。オンラインのみのファイルは読みません。");
			Lib.Messages.SetMessage(10432, "Previous result", "前回の結果");
			Lib.Messages.SetMessage(10434, "Show only changes", "変化があったものだけを表示");
			Lib.Messages.SetMessage(10435, "Quick (files with the same size and modified time as before are not read again)", "高速（サイズと更新日時が前回と同じファイルは読み直さない）");
			Lib.Messages.SetMessage(10436, "Same", "同じ");
			Lib.Messages.SetMessage(10437, "Changed", "変更");
			Lib.Messages.SetMessage(10438, "Content only changed", "内容だけ変更");
			Lib.Messages.SetMessage(10439, "Added", "追加");
			Lib.Messages.SetMessage(10440, "Deleted", "削除");
			Lib.Messages.SetMessage(10441, "Online only (not read)", "オンラインのみ（読まない）");
			Lib.Messages.SetMessage(10444, "State", "状態");
			// {0} files, {1} size read so far.
			Lib.Messages.SetMessage(10445, "Reading... {0} files, {1}", "読み込んでいます…　{0} 件、{1}");
			// {0} file compared with, {1} its time, then the counts: changed, content only, added, deleted, same.
			Lib.Messages.SetMessage(10446, "Compared with: {0} ({1})   Changed: {2}   Content only: {3}   Added: {4}   Deleted: {5}   Same: {6}", "比較：{0}（{1}）　変更：{2}　内容だけ変更：{3}　追加：{4}　削除：{5}　同じ：{6}");
			// {0} files, {1} size, {2} seconds, {3} unreadable, {4} online only.
			Lib.Messages.SetMessage(10447, "Files: {0}   Size: {1}   Time: {2} s   Could not be read: {3}   Online only: {4}", "ファイル：{0} 件　サイズ：{1}　時間：{2} 秒　読めない：{3} 件　オンラインのみ：{4} 件");
			Lib.Messages.SetMessage(10448, "The previous result could not be read.", "前回の結果を読み込めませんでした。");

			// Output tab: password option, tooltips
			Lib.Messages.SetMessage(10449, "Check password-protected files", "パスワード付きファイルを判定");
			// 10449 to 10451 add the password check to the output page. 10451 begins with spaces,
			// as 10367 and 10368 do, so the three lines line up in the summary.
			Lib.Messages.SetMessage(10450, "Marks files protected by a password (Office documents, PDF, ZIP) in the notes column. The files are read, so the output takes longer. Offline files are not read.", "パスワードで保護されたファイル（Office 文書、PDF、ZIP）を備考欄に記します。ファイルを読むため、出力に時間がかかります。オフラインのファイルは読みません。");
			Lib.Messages.SetMessage(10451, "    Password-protected files: {0}", "　　パスワード付きファイル：{0} 件");

			// User list tooltips
			Lib.Messages.SetMessage(10452, "Domain: accounts of the domain (Active Directory). Local: accounts of this PC or of the server shown.", "ドメイン：ドメイン（Active Directory）のアカウント。ローカル：この PC または表示中のサーバーのアカウント。");
			Lib.Messages.SetMessage(10453, "Also list computer accounts.", "コンピューターのアカウントも一覧に含めます。");
			Lib.Messages.SetMessage(10454, "List groups.", "グループを一覧にします。");
			Lib.Messages.SetMessage(10455, "List users.", "ユーザーを一覧にします。");
			Lib.Messages.SetMessage(10456, "List other objects (neither users nor groups).", "その他のオブジェクト（ユーザーでもグループでもないもの）を一覧にします。");
			Lib.Messages.SetMessage(10457, "List well-known accounts (Everyone, SYSTEM, Authenticated Users, ...).", "Well-Known のアカウント（Everyone、SYSTEM、Authenticated Users など）を一覧にします。");
			Lib.Messages.SetMessage(10458, "Show the details of each account (description, etc.).", "アカウントごとの詳細（説明など）を表示します。");
			Lib.Messages.SetMessage(10459, "Show the path (LDAP) of each account.", "アカウントごとのパス（LDAP）を表示します。");
			Lib.Messages.SetMessage(10460, "Also create the user matrix (the members of each group).", "ユーザマトリックス（グループごとのメンバー）も作ります。");
			Lib.Messages.SetMessage(10461, "Search only under this OU, written from the top OU with / (e.g. RootOU/SubOU).", "この OU の下だけを探します。上の OU から / で区切って書きます（例：RootOU/SubOU）。");
			Lib.Messages.SetMessage(10462, "Maximum number of rows to list.", "一覧にする行数の上限です。");
			Lib.Messages.SetMessage(10463, "The name that the search text is compared with.", "検索の文字を照らし合わせる名前です。");

			// Output tab tooltips
			Lib.Messages.SetMessage(10464, "Also output files (when off, only folders are output).", "ファイルも出力します（オフのときはフォルダーだけ）。");
			Lib.Messages.SetMessage(10465, "Output the folder tree in columns, one column per level.", "フォルダーのツリーを、階層ごとに列を分けて出力します。");
			Lib.Messages.SetMessage(10466, "Output the created and modified times.", "作成日時と更新日時を出力します。");
			Lib.Messages.SetMessage(10467, "Output the size and the number of files (a folder totals its contents).", "サイズとファイル数を出力します（フォルダーは中身の合計）。");
			Lib.Messages.SetMessage(10468, "Output the permissions of each account, one column per account.", "アカウントごとの権限を、アカウントごとに列を分けて出力します。");
			Lib.Messages.SetMessage(10469, "Sort the account columns by account.", "アカウントの列をアカウントの順に並べます。");
			Lib.Messages.SetMessage(10470, "Add a sheet that lists, for each account, the folders / files on which it has permissions.", "アカウントごとに、権限があるフォルダー・ファイルを並べたシートを加えます。");
			Lib.Messages.SetMessage(10471, "In the reverse lookup sheet, also list permissions only inherited from the parent folder.", "逆引きのシートに、親フォルダーから引き継いだだけの権限も出します。");
			Lib.Messages.SetMessage(10472, "Output the share permissions of shared folders.", "共有フォルダーの共有のアクセス許可を出力します。");
			Lib.Messages.SetMessage(10473, "Add a sheet with the members of the groups that have permissions (user matrix).", "権限があるグループのメンバーのシート（ユーザマトリックス）を加えます。");
			Lib.Messages.SetMessage(10474, "Deepest folder level to output (the target folder is level 1).", "出力するフォルダーの最も深い階層です（対象のフォルダーが 1）。");

			// Apply from Excel and migration
			Lib.Messages.SetMessage(10475, "Apply from Excel", "Excel から反映");
			// 10476 to 10503 belong to applying an edited authority output from Excel, and 10515
			// to 10526 reuse much of it to migrate permissions to another folder.
			Lib.Messages.SetMessage(10476, "Account", "アカウント");
			Lib.Messages.SetMessage(10477, "Kind", "種別");
			Lib.Messages.SetMessage(10478, "Before", "変更前");
			Lib.Messages.SetMessage(10479, "After", "変更後");
			// {0} rows, {1} accounts, {2} changes.
			Lib.Messages.SetMessage(10480, "Rows: {0}   Accounts: {1}   Changes: {2}", "行：{0}　アカウント：{1}　変更：{2} 件");
			Lib.Messages.SetMessage(10481, "Result", "結果");
			// 10482 to 10484 are the kinds of change, and 10485 to 10494 the results per row;
			// 10485 takes the cell text as {0}.
			Lib.Messages.SetMessage(10482, "Add", "追加");
			Lib.Messages.SetMessage(10483, "Change", "変更");
			Lib.Messages.SetMessage(10484, "Remove", "削除");
			Lib.Messages.SetMessage(10485, "The cell cannot be read: {0}", "セルを読めません：{0}");
			Lib.Messages.SetMessage(10486, "The account was not found.", "アカウントが見つかりません。");
			Lib.Messages.SetMessage(10487, "Generic rights cannot be applied.", "汎用の権限（GENERIC）は反映できません。");
			Lib.Messages.SetMessage(10488, "The file or folder was not found: ", "ファイルまたはフォルダーが見つかりません：");
			// 10489 skips a row whose permissions changed between the check and the apply.
			Lib.Messages.SetMessage(10489, "Skipped: the permissions were changed after the check.", "飛ばしました：照合の後に権限が変わっています。");
			Lib.Messages.SetMessage(10490, "Applied", "反映しました");
			Lib.Messages.SetMessage(10491, "Applied, but the permissions now differ: ", "反映しましたが、権限が違っています：");
			Lib.Messages.SetMessage(10492, "Error: ", "エラー：");
			Lib.Messages.SetMessage(10493, "Not selected", "選択なし");
			Lib.Messages.SetMessage(10494, "Error", "エラー");
			Lib.Messages.SetMessage(10495, "Reads an authority output (xlsx) whose permission cells were edited and lists how it differs from the current permissions. The selected differences are applied to the folders / files. Only permissions set directly are changed.", "権限のセルを編集した権限出力（xlsx）を読み、今の権限との違いを一覧にします。選んだ違いをフォルダー・ファイルに反映します。変えるのは直接設定された権限だけです。");
			Lib.Messages.SetMessage(10496, "Edited authority output", "編集した権限出力");
			Lib.Messages.SetMessage(10498, "Apply...", "反映...");
			// Same four-digit confirmation as 10236. {0} is the number of selected changes.
			Lib.Messages.SetMessage(10499, "The {0} selected changes will be written to the actual folders / files.\r\n\r\nThis cannot be undone. To continue, enter the 4-digit number below.", "選んだ {0} 件の変更を、実際のフォルダー・ファイルに書き込みます。\r\n\r\n元に戻せません。続ける場合は、下の 4 桁の番号を入力してください。");
			// {0} applied, {1} not applied, {2} report file.
			Lib.Messages.SetMessage(10500, "Applied: {0}   Not applied: {1}   The report was saved: {2}", "反映：{0} 件　反映しなかった：{1} 件　レポートを保存しました：{2}");
			Lib.Messages.SetMessage(10501, "Output date of the workbook: {0}", "ワークブックの出力日時：{0}");
			Lib.Messages.SetMessage(10502, "Checking... {0} / {1}", "照合しています…　{0} / {1}");
			Lib.Messages.SetMessage(10503, "Applying... {0} / {1}", "反映しています…　{0} / {1}");

			// File list shortcut menu
			Lib.Messages.SetMessage(10504, "New Folder", "新しいフォルダー");
			Lib.Messages.SetMessage(10505, "Rename", "名前の変更");
			Lib.Messages.SetMessage(10506, "Delete", "削除");
			// 10513 refuses creating, renaming and deleting folders and files in batch mode. 10504
			// to 10506 are the menu items it covers, and 10507 to 10510 are their prompts.
			Lib.Messages.SetMessage(10513, "Folders and files cannot be created, renamed or deleted in batch mode.", "バッチ処理モードでは、フォルダー・ファイルの作成・名前の変更・削除はできません。");

			Lib.Messages.SetMessage(10515, "Migration (Apply to Another Folder)", "移行（別のフォルダーへ反映）");
			// 10516 describes the domain map: one 'old -> new' pair per line, the same form that
			// label 10519 states across three lines.
			Lib.Messages.SetMessage(10516, "Applies the permissions of an authority output (xlsx) taken at the source to the same folders / files under the target folder. Domains can be replaced through the map (one \"old -> new\" per line).", "移行元で取った権限出力（xlsx）の権限を、移行先フォルダーの下の同じフォルダー・ファイルに反映します。ドメインは対応表で置き換えられます（1 行に「旧 -> 新」を 1 つ）。");
			Lib.Messages.SetMessage(10517, "Source folder", "移行元フォルダー");
			Lib.Messages.SetMessage(10518, "Target folder", "移行先フォルダー");
			Lib.Messages.SetMessage(10519, "Domain map\r\n(old -> new,\r\none per line)", "ドメインの対応\r\n（旧 -> 新、\r\n1 行に 1 つ）");
			Lib.Messages.SetMessage(10520, "Also apply inheritance on / off", "継承の有無も反映する");
			Lib.Messages.SetMessage(10521, "(Inheritance)", "（継承）");
			Lib.Messages.SetMessage(10522, "Inherited", "継承あり");
			Lib.Messages.SetMessage(10523, "Not inherited", "継承なし");
			Lib.Messages.SetMessage(10524, "The target folder was not found: ", "移行先フォルダーが見つかりません：");
			Lib.Messages.SetMessage(10525, "Inheritance", "継承");
			Lib.Messages.SetMessage(10526, "After (target)", "変更後（移行先）");
			// 10531 to 10537 belong to the risk check. 10533 lists the broad groups that are
			// checked, so adding a group to the check means adding it to this text.
			Lib.Messages.SetMessage(10531, "Risk Check", "リスクチェック");
			Lib.Messages.SetMessage(10532, "Risk check: folders / files on which broad groups have more than read access", "リスクチェック：広いグループに読み取りより強い権限があるフォルダー／ファイル");
			Lib.Messages.SetMessage(10533, "Lists, from an authority output (xlsx), the folders / files on which broad groups (Everyone, Anonymous Logon, Authenticated Users, Users, Domain Users) are allowed more than read access (write, modify, full control or special rights)." + "\r\n" + "Nothing on the folders is changed.",
				"権限出力（xlsx）から、広いグループ（Everyone、Anonymous Logon、Authenticated Users、Users、Domain Users）に読み取りより強い権限（書き込み、変更、フルコントロール、特殊なアクセス許可）が許可されているフォルダー／ファイルを一覧にします。" + "\r\n" + "フォルダーは変更しません。");
			Lib.Messages.SetMessage(10534, "The risk check was created. Rows: ", "リスクチェックを作成しました。行数：");
			Lib.Messages.SetMessage(10535, "Specify the authority output and the report to create.", "権限出力と作成するレポートを指定してください。");
			Lib.Messages.SetMessage(10536, "No folders / files give broad groups more than read access.", "広いグループに読み取りより強い権限があるフォルダー／ファイルはありません。");
			Lib.Messages.SetMessage(10537, "RiskCheck", "リスクチェック");
			// 10552 skips turning inheritance off for an item whose other changes are not being
			// applied.
			Lib.Messages.SetMessage(10552, "Skipped: inheritance is not turned off, because other changes of this folder / file are not applied.", "飛ばしました：このフォルダー・ファイルのほかの変更を反映しないため、継承をやめません。");
			Lib.Messages.SetMessage(10554, "Confirm applying", "反映する前の確認");

			// Change history
			Lib.Messages.SetMessage(10555, "Change History", "変更履歴");
			// {0} is the log folder.
			Lib.Messages.SetMessage(10556, "Lists the changes of permissions that FAD recorded (FADEventlog_*.tsv in {0}). They are recorded while Tool > Event Log(Text) is on.", "FAD が記録した権限の変更を一覧にします（{0} の FADEventlog_*.tsv）。「ツール」>「イベントログ(テキスト)」がオンの間に記録されます。");
			// 10557 to 10570 are the filter and column captions of the change history. 10559 takes
			// a number of days, so 30 gives 'Last 30 days' and '過去 30 日'.
			Lib.Messages.SetMessage(10557, "Filter (text)", "絞り込み（文字）");
			Lib.Messages.SetMessage(10558, "Period", "期間");
			Lib.Messages.SetMessage(10559, "Last {0} days", "過去 {0} 日");
			Lib.Messages.SetMessage(10560, "All", "すべて");
			Lib.Messages.SetMessage(10561, "Failures only", "失敗のみ");
			Lib.Messages.SetMessage(10562, "Reload", "再読み込み");
			Lib.Messages.SetMessage(10563, "Time", "日時");
			Lib.Messages.SetMessage(10564, "User", "ユーザー");
			Lib.Messages.SetMessage(10565, "Operation", "操作");
			Lib.Messages.SetMessage(10566, "Target", "対象");
			Lib.Messages.SetMessage(10567, "Detail", "詳細");
			Lib.Messages.SetMessage(10568, "Computer", "コンピューター");
			Lib.Messages.SetMessage(10569, "No change history was found.", "変更履歴はありません。");
			// {0} shown, {1} loaded, {2} log files.
			Lib.Messages.SetMessage(10570, "Shown: {0} / {1}   (log files: {2})", "表示：{0} / {1} 件　（ログファイル：{2}）");

			// Output history
			Lib.Messages.SetMessage(10571, "Output History", "出力履歴");
			// 10572 to 10589 belong to the output history. 10581 and 10582 sit on each side of a
			// number box, so with 5 it reads 'Keep 5 outputs for each target', and the Japanese
			// shows 残す数 5 件 followed by the parenthesis.
			Lib.Messages.SetMessage(10572, "The authority outputs of the Output tab are kept for each target folder. Compare the latest with the one before, or select two and compare them (audit report).", "「出力」タブの権限出力を、対象のフォルダーごとに残しています。最新と 1 つ前を比べるか、2 つを選んで比べます（監査レポート）。");
			Lib.Messages.SetMessage(10573, "Target", "対象");
			Lib.Messages.SetMessage(10574, "Output time", "出力日時");
			Lib.Messages.SetMessage(10575, "Size", "サイズ");
			Lib.Messages.SetMessage(10576, "File", "ファイル");
			Lib.Messages.SetMessage(10577, "Open", "開く");
			Lib.Messages.SetMessage(10578, "Compare with the previous", "1 つ前と比べる");
			Lib.Messages.SetMessage(10579, "Compare the two selected", "選んだ 2 つを比べる");
			Lib.Messages.SetMessage(10580, "Open the folder", "フォルダーを開く");
			Lib.Messages.SetMessage(10581, "Keep", "残す数");
			Lib.Messages.SetMessage(10582, "outputs for each target (0: none are kept)", "件（対象ごと。0 のときは残さない）");
			Lib.Messages.SetMessage(10583, "Folder", "保存先");
			Lib.Messages.SetMessage(10584, "Browse...", "参照...");
			// 10585 and 10587 tie the history to the output page: a copy is kept each time it
			// writes an authority output, and 10587 ends with ': ' for the path of the kept copy.
			Lib.Messages.SetMessage(10585, "No outputs are kept yet. One is kept each time the Output tab creates an authority output.", "残している出力はまだありません。「出力」タブで権限出力を作るたびに残します。");
			Lib.Messages.SetMessage(10586, "Select two outputs to compare.", "比べる出力を 2 つ選んでください。");
			Lib.Messages.SetMessage(10587, "Kept in the output history: ", "出力履歴に残しました：");
			// {0} target folder, {1} number of outputs, {2} latest time.
			Lib.Messages.SetMessage(10588, "{0}   ({1} outputs, latest {2})", "{0}　（{1} 件、最新 {2}）");
			Lib.Messages.SetMessage(10589, "Settings", "設定");

			// Editing permission cells of the output
			Lib.Messages.SetMessage(10590, "Apply Edited Permissions...", "編集した権限を反映...");
			// 10590 to 10611 belong to editing permission cells of the output. 10591 and 11008
			// both describe double-clicking a cell of the FAD sheet, so the two texts must change
			// together.
			Lib.Messages.SetMessage(10591, "Double-click a permission cell of the FAD sheet to edit it, then apply the edits to the actual folders / files with this button.", "FAD シートの権限のセルをダブルクリックして編集し、このボタンで実際のフォルダー・ファイルに反映します。");
			Lib.Messages.SetMessage(10592, "Edit Permissions", "権限の編集");
			Lib.Messages.SetMessage(10593, "Path", "パス");
			Lib.Messages.SetMessage(10594, "Account", "アカウント");
			// 10595 to 10603 are labels of the cell editor: inherited part, directly set
			// permissions, type, rights and where they apply.
			Lib.Messages.SetMessage(10595, "Inherited", "継承分");
			Lib.Messages.SetMessage(10596, "None", "なし");
			Lib.Messages.SetMessage(10597, "Permissions set directly", "直接設定する権限");
			Lib.Messages.SetMessage(10598, "Type", "種類");
			Lib.Messages.SetMessage(10599, "Permissions", "権限");
			Lib.Messages.SetMessage(10600, "Apply onto", "適用先");
			Lib.Messages.SetMessage(10601, "Add", "追加");
			Lib.Messages.SetMessage(10602, "Delete", "削除");
			Lib.Messages.SetMessage(10603, "Cell after editing", "編集後のセル");
			Lib.Messages.SetMessage(10604, "The permission cell cannot be read: ", "権限のセルを読めません：");
			// {0} is the number of edited cells.
			Lib.Messages.SetMessage(10605, "Apply Edited Permissions ({0})...", "編集した権限を反映（{0}）...");
			// 10606 and 10365 both depend on the Excel limit: past it, edits cannot be applied and
			// the output is saved as text.
			Lib.Messages.SetMessage(10606, "The output is over the Excel limit, so the edits cannot be applied.", "出力が Excel の上限を超えているため、編集を反映できません。");
			Lib.Messages.SetMessage(10607, "The edited permissions were applied. Output again to see the current state.", "編集した権限を反映しました。今の状態を確かめるには、もう一度出力してください。");
			// {0} is the rights in cell notation.
			Lib.Messages.SetMessage(10608, "Special ({0})", "特殊（{0}）");
			Lib.Messages.SetMessage(10609, "After (edited)", "変更後（編集）");
			// 10610 is the edition refusal for applying from Excel, alongside 1152 and 10225.
			Lib.Messages.SetMessage(10610, "Applying permissions from Excel is a feature of the Enterprise Edition.", "Excel からの権限の反映は、エンタープライズ版の機能です。");
			// Console progress: {0} is the percentage done.
			Lib.Messages.SetMessage(10611, "  ({0}%)", "（{0}%）");
			// 10615 limits share permissions to shared folders. 10617 stands in for a value that
			// is not known, and 10618 labels the owner.
			Lib.Messages.SetMessage(10615, "Share permissions can be shown only for a shared folder.", "共有のアクセス許可は、共有フォルダーでだけ表示できます。");
			Lib.Messages.SetMessage(10617, "(Unknown)", "（不明）");
			Lib.Messages.SetMessage(10618, "Owner:", "所有者：");
			// 11008 and 11009 have ids outside the 10xxx run. 11009 starts with spaces and takes
			// the number of rows that were skipped.
			Lib.Messages.SetMessage(11008, "No permission cells have been edited. Double-click a permission cell of the FAD sheet to edit it.", "編集した権限のセルがありません。FAD シートの権限のセルをダブルクリックして編集してください。");
			Lib.Messages.SetMessage(11009, "   Rows without permission data were skipped: {0}", "　権限の情報がない行は飛ばしました：{0} 行");
			// {0} permissions to remove, {1} selected changes.
			Lib.Messages.SetMessage(11010, "{0} permissions will be removed by the {1} selected changes.\r\nIs the edited workbook correct? Do you want to continue?", "選んだ {1} 件の変更で、{0} 件の権限を取り除きます。\r\n編集したワークブックは正しいですか？続けますか？");
			// 11011 explains why a row output by the free edition cannot be edited: it was written
			// without permission data, the same kind of row that 11009 counts as skipped.
			Lib.Messages.SetMessage(11011, "This row was output without permission data (limit of the free edition), so its permissions cannot be edited.", "この行は権限の情報なしで出力されたため（無料版の制限）、権限を編集できません。");
			// Notes of the password check (PasswordDetector): what was found, or why a file was not judged.
			Lib.Messages.SetMessage(10408, "Office document encrypted with a password to open", "開くためのパスワードで暗号化された Office 文書");
			// 10408 and 10410 tell newer encrypted Office files apart from Office 97-2003 files
			// with an open password. 10418 and 10420 cover PDF and ZIP, and 10421 and 10422
			// explain files that could not be judged.
			Lib.Messages.SetMessage(10410, "Office 97-2003 document with a password to open", "開くためのパスワードが付いた Office 97-2003 文書");
			Lib.Messages.SetMessage(10418, "PDF encrypted with a password", "パスワードで暗号化された PDF");
			Lib.Messages.SetMessage(10420, "ZIP with encrypted entries", "暗号化されたエントリのある ZIP");
			Lib.Messages.SetMessage(10421, "The file could not be opened", "ファイルを開けませんでした");
			Lib.Messages.SetMessage(10422, "Not a valid file of its type", "この種類のファイルとして正しくありません");
			// Create folder, rename and delete of the file list (FileOperations); {0} is the number of items.
			Lib.Messages.SetMessage(10507, "New name:", "新しい名前：");
			// 10508 lists the characters a name may not contain: backslash, slash, colon,
			// asterisk, question mark, double quote, the two angle brackets and the vertical bar.
			// In the source, \\ is one backslash and \" is a quote.
			Lib.Messages.SetMessage(10508, "A name cannot contain any of these characters: \\ / : * ? \" < > |", "名前に次の文字は使えません：\\ / : * ? \" < > |");
			// 10509 takes the count; for 3 it asks 'Delete these 3 items?' and 'この 3
			// 個の項目を削除しますか？'.
			Lib.Messages.SetMessage(10509, "Delete these {0} items?", "この {0} 個の項目を削除しますか？");
			Lib.Messages.SetMessage(10510, "The operation failed.", "操作できませんでした。");
			// Operation names of the event log (FADEventLog): 11000 + event id.
			Lib.Messages.SetMessage(11110, "Change permissions", "アクセス権の変更");
			// Here the ids ending in 1, namely 11111, 11141 and 11321, are the failed forms of the
			// id just before each of them.
			Lib.Messages.SetMessage(11111, "Change permissions (failed)", "アクセス権の変更（失敗）");
			Lib.Messages.SetMessage(11120, "Change inheritance", "継承の変更");
			Lib.Messages.SetMessage(11130, "Replace child permissions", "子の権限の置換");
			Lib.Messages.SetMessage(11140, "Take ownership", "所有権の取得");
			Lib.Messages.SetMessage(11141, "Take ownership (failed)", "所有権の取得（失敗）");
			// The batch entries step by ten from 11210 to 11280; then 11310 to 11321 cover
			// applying, with 11320 for a completed apply and 11321 for a failed one.
			Lib.Messages.SetMessage(11210, "Batch mode on", "バッチモード開始");
			Lib.Messages.SetMessage(11220, "Batch mode off", "バッチモード終了");
			Lib.Messages.SetMessage(11230, "Clear batch settings", "バッチ設定のクリア");
			Lib.Messages.SetMessage(11240, "Open batch settings", "バッチ設定を開く");
			Lib.Messages.SetMessage(11250, "Save batch settings", "バッチ設定の保存");
			Lib.Messages.SetMessage(11260, "Edit permissions for batch", "権限をバッチ用に編集");
			Lib.Messages.SetMessage(11270, "Edit inheritance for batch", "継承をバッチ用に編集");
			Lib.Messages.SetMessage(11280, "Edit replacement for batch", "置換をバッチ用に編集");
			Lib.Messages.SetMessage(11310, "Apply batch settings", "バッチ設定の適用");
			Lib.Messages.SetMessage(11320, "Batch settings applied", "バッチ設定の適用完了");
			Lib.Messages.SetMessage(11321, "Apply batch settings (failed)", "バッチ設定の適用（失敗）");
			// 11510 and 11520 go with the network connect and disconnect events 1170 and 1171.
			// 11710 to 11760 go with the report and user-list events among 1172 to 1177.
			Lib.Messages.SetMessage(11510, "Add network place", "ネットワークの場所の追加");
			Lib.Messages.SetMessage(11520, "Remove network place", "ネットワークの場所の削除");
			Lib.Messages.SetMessage(11710, "Save permission report", "権限一覧の保存");
			Lib.Messages.SetMessage(11730, "Show permission report", "権限一覧の表示");
			Lib.Messages.SetMessage(11740, "Save user list", "ユーザー一覧の保存");
			Lib.Messages.SetMessage(11750, "Search user list", "ユーザー一覧の検索");
			Lib.Messages.SetMessage(11760, "Show user list", "ユーザー一覧の表示");
        }
    }
}
