/*
 * Builds the on-screen sheet from a template workbook, shows it in a view control, saves it to a
 * file or opens it in the shell, and runs account lookups whose results are written into the
 * sheet. One lock object guards the workbook: the view receives it as SyncRoot, and file output
 * and every result write take it. Each lookup is queued per column through
 * ThreadDisplayGroupOrUser_Sub and takes a ticket, so its result is written on the UI thread in
 * start order, while a shared counter tracks pending work. ThreadComplate then polls that counter
 * and shows a wait dialog. It cancels on timeout or when the dialog is closed, then hands off to
 * the DisplayComplete overrides. Subclasses must override GetSheetInfo, GetThreadParm, the lookup
 * and display methods and the DisplayComplete methods, because the base versions throw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Lib.UI;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner
{

    /// <summary>
    /// Form layer shared by the sheet-producing screens. It holds the workbook, its view and the
    /// lookup pipeline, and leaves the sheet-specific lookup and display steps to subclasses.
    /// </summary>
    public class TorvoLio_FormBase400_SpreadGear_CommonFunc : FormBase300_Thread_AuthorityTab_GroupOrUser
    {

        #region 《変数領域》

        /// <summary>
        /// The single lock for m_xWorkbook. The view, file output and every lookup result write all
        /// use this same object, so a file is never written while a result is half-written into the
        /// sheet.
        /// </summary>
        private readonly object m_sheetLock = new object();
        /// <summary> xlsx出力シートの同期オブジェクト </summary>
        protected object SheetLock { get { return m_sheetLock; } }
        /// <summary>
        /// Monitor.Enter is reentrant, so a thread that already holds the lock can call this again.
        /// Each call must be matched by one ReleaseLock_wbv, normally in a finally block.
        /// </summary>
        protected void GetLock_wbv() { System.Threading.Monitor.Enter(m_sheetLock); }
        protected void ReleaseLock_wbv()
        {
            // The IsEntered check makes a release a no-op on a thread that does not hold the lock,
            // instead of throwing SynchronizationLockException. Because of this,
            // CallBackDisplayGroupOrUser can release in its finally block even when GetLock_wbv
            // was never reached.
            if (System.Threading.Monitor.IsEntered(m_sheetLock))
                System.Threading.Monitor.Exit(m_sheetLock);
        }

        /// <summary>
        /// 拡張クラスの変数領域 画面表示用xlsx出力ファイルに格納するワークブック
        /// フラット行配列 (<see cref="m_xWorkbook"/>) を画面表示
        /// (<see cref="m_xView"/>) と xlsx ファイル出力
        /// (<see cref="SaveOutputWorkbookDialog"/>) で共用する。
        /// </summary>
        protected FileAuthorityDesigner.Xlsx.XWorkbook m_xWorkbook = null;
        /// <summary>
        /// The view that replaces m_wbv on screen. It is created lazily by EnsureXView and stays
        /// null in CUI mode or when no m_wbv placeholder exists.
        /// </summary>
        protected FileAuthorityDesigner.Xlsx.XSheetView m_xView = null;

        /// <summary>
        /// Fixed title row indexes in the output sheet. The error handlers below write their error
        /// text into row 6 of the item's column.
        /// </summary>
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUserSortOrder = 5;
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser = 6;
        protected const int CONST_OUTPUT_EXCEL_ROW_Title_NTAccountName = 7;

        protected int CONST_ERROR_GROUPORUSER = 99;

        /// <summary>
        /// 検索のコメント
        /// </summary>
        public string SEARCHACCOUNT = "";

        /// <summary>
        /// Placeholder controls laid out on the form. EnsureXView puts the view in their place and
        /// hides both.
        /// </summary>
        protected Control m_wbv = null, m_sgformulaBar = null;
        #endregion

        #region 《メソッド領域》

        #region 画面表示シートの共通メソッド

        /// <summary>
        /// The base version throws. The error handlers in this class call it to find the sheet, so
        /// every subclass that queues lookups must override it.
        /// </summary>
        protected virtual XSheetInfo GetSheetInfo()
        {
            throw new Exception(Messages.Message(1011));
        }
        /// <summary>
        /// 拡張クラスの共通メソッド テンプレートファイルをもとに
        /// 画面表示用xlsx出力ファイルに格納するワークブックを作成する
        /// </summary>
        /// <param name="sheetInfo">出力対象管理クラスのXSheetInfoオブジェクト</param>
        /// <param name="strTemplatePath">テンプレートファイルのパス</param>
        /// <param name="nFreezeColumns">出力ファイルをスクロールしても画面に固定するカラム数</param>
        /// <param name="procType">処理の種類。既存ワークブックへのシート追加 / 新規ワークブックの作成</param>
        /// <param name="strSheetName">作成するシートの名前</param>
        protected void XlsxHeaderCopy(XSheetInfo sheetInfo, string strTemplatePath, int nFreezeColumns, ProcType_SpreadGearHeaderCopy procType, string strSheetName)
        {
            // The new sheet is appended only when the caller asks for the other-proc type and a
            // workbook already exists. Any other case, including that type with no workbook yet,
            // starts a new workbook that replaces m_xWorkbook. The view keeps showing the old
            // workbook until ShowWorkbookInView is called.
            FileAuthorityDesigner.Xlsx.XlsxTemplate.Result tpl;
            if (procType == ProcType_SpreadGearHeaderCopy.Virtual_400_Base122_OtherProc && m_xWorkbook != null)
                tpl = FileAuthorityDesigner.Xlsx.XlsxTemplate.AddSheet(m_xWorkbook, strTemplatePath, strSheetName, nFreezeColumns);
            else
            {
                tpl = FileAuthorityDesigner.Xlsx.XlsxTemplate.NewWorkbook(strTemplatePath, strSheetName, nFreezeColumns);
                m_xWorkbook = tpl.Sheet.Workbook;
            }
            // The sheet and the template's header extent are stored on the caller's XSheetInfo, so
            // later writes can place data below and beside the copied header.
            sheetInfo.listWorkSheet = tpl.Sheet;
            sheetInfo.ntemplateHeaderRangeRowCount = tpl.HeaderRowCount;
            sheetInfo.ntemplateHeaderRangeColCount = tpl.HeaderColumnCount;
        }
        /// <summary>
        /// 拡張クラスの共通メソッド
        /// フラット行配列 (<see cref="m_xWorkbook"/>) を画面表示するビュー
        /// (<see cref="FileAuthorityDesigner.Xlsx.XSheetView"/>) を作成し、
        /// <see cref="m_wbv"/> と同じ領域に表示する。
        /// ビューは共通ロック (<see cref="SheetLock"/>) で同期する。
        /// </summary>
        protected void EnsureXView()
        {
            // Safe to call repeatedly. It does nothing once the view exists, when there is no
            // placeholder to replace, or in CUI mode.
            if (m_xView != null || m_wbv == null || UIMode.IsCUI) return;
            m_xView = new FileAuthorityDesigner.Xlsx.XSheetView();
            // Hands the view the same lock that GetLock_wbv takes, so painting and background
            // writes to the sheet are serialized on one object.
            m_xView.SyncRoot = m_sheetLock;
            m_xView.Dock = DockStyle.Fill;
            m_xView.Margin = m_wbv.Margin;
            m_xView.Font = this.Font;
            Control host = m_wbv.Parent;
            // TableLayoutPanel上では数式バーの行と表示領域の行をまとめてビューに割り当てる
            TableLayoutPanel layout = host as TableLayoutPanel;
            // When the formula bar and the placeholder share a TableLayoutPanel, the view starts
            // at the upper of their two rows and spans both. For example, a bar in row 0 and a
            // view in row 1 give topRow 0 and a span of 2. A bar in row 3 and a view in row 2 give
            // topRow 2 and a span of 2. The column is always taken from the placeholder.
            if (layout != null && m_sgformulaBar != null && m_sgformulaBar.Parent == layout)
            {
                // Mono knows the positions only after a layout pass.
                layout.PerformLayout();
                TableLayoutPanelCellPosition barPos = layout.GetPositionFromControl(m_sgformulaBar);
                TableLayoutPanelCellPosition viewPos = layout.GetPositionFromControl(m_wbv);
                int topRow = Math.Min(barPos.Row, viewPos.Row);
                // Mono would move the view out of cells the hidden placeholders still hold.
                layout.Controls.Remove(m_sgformulaBar);
                layout.Controls.Remove(m_wbv);
                layout.Controls.Add(m_xView, viewPos.Column, topRow);
                layout.SetRowSpan(m_xView, Math.Abs(viewPos.Row - barPos.Row) + 1);
            }
            else if (host != null)
            {
                // Outside a table layout, the view copies the placeholder's docking, anchoring and
                // bounds, overriding the Fill set above. It is brought to the front so it covers
                // the placeholder. If the placeholder has no parent, the view is created but never
                // added.
                m_xView.Dock = m_wbv.Dock;
                m_xView.Anchor = m_wbv.Anchor;
                m_xView.Bounds = m_wbv.Bounds;
                host.Controls.Add(m_xView);
                m_xView.BringToFront();
            }
            // The placeholder controls are hidden because the view now occupies their area.
            m_wbv.Visible = false;
            if (m_sgformulaBar != null) m_sgformulaBar.Visible = false;
        }

        /// <summary>
        /// 拡張クラスの共通メソッド 画面表示シートの表示/非表示切り替え
        /// (CUIでは何もしない)
        /// </summary>
        protected void SetOutputViewVisible(bool IsVisible)
        {
            if (UIMode.IsCUI) return;
            EnsureXView();
            // When the view exists, only the view is toggled and the formula bar stays hidden from
            // EnsureXView. The bar is shown or hidden together with m_wbv only when no view could
            // be created.
            if (m_xView != null)
            {
                m_xView.Visible = IsVisible;
                return;
            }
            else if (m_wbv != null)
            {
                m_wbv.Visible = IsVisible;
            }
            if (m_sgformulaBar != null) m_sgformulaBar.Visible = IsVisible;
        }

        /// <summary>
        /// 拡張クラスの共通メソッド フラット行配列 (<see cref="m_xWorkbook"/>) を
        /// ビュー (<see cref="m_xView"/>) に表示する(CUIでは何もしない)
        /// </summary>
        protected void ShowWorkbookInView()
        {
            if (UIMode.IsCUI) return;
            EnsureXView();
            if (m_xView != null)
            {
                // Passes the current workbook reference, which may be null, to the view. It must
                // be called again after XlsxHeaderCopy replaces m_xWorkbook.
                m_xView.SetWorkbook(m_xWorkbook);
            }
        }

        /// <summary>
        /// 拡張クラスの共通メソッド
        /// 画面表示ビューのワークブック参照を解放する
        /// </summary>
        protected void ClearWorkbookInView()
        {
            if (m_xView != null)
            {
                // Releases the view's reference to the workbook without touching m_xWorkbook
                // itself. It is not skipped in CUI mode, but there the view is always null.
                m_xView.SetWorkbook(null);
            }
        }

        #endregion  // 画面表示シートの共通メソッド

        #region xlsx出力

        /// <summary>
        /// 拡張クラスの共通メソッド
        /// xlsx出力 フラット行配列 (<see cref="m_xWorkbook"/>) に格納された
        /// ワークブックを保存ダイアログで指定したファイルに書き出す
        /// </summary>
        /// <param name="strPrefixFileName">出力ファイル名のプレフィックス</param>
        /// <returns>出力したファイルのパス</returns>
        protected string SaveOutputWorkbookDialog(string strPrefixFileName)
        {
            string strResult = string.Empty;

            // With no workbook yet, the user gets a message and an empty path is returned, the
            // same result as cancelling the dialog.
            if (m_xWorkbook == null)
            {
                MessageDialog.Show(this, Messages.Message(2011), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return strResult;
            }

            // Excelの行・列の制限を超える場合はTSVで出力する
            bool bOverExcelLimit = m_xWorkbook.IsOverExcelLimit;
            // Over Excel's row or column limit, the suggested name ends in .tsv and only one
            // filter is offered. Otherwise the name ends in .xlsx, and two filter strings are
            // joined with "|". Each message text must therefore already be a complete
            // description|pattern pair, as SaveFileDialog expects.
            if (bOverExcelLimit)
                MessageDialog.Show(this, Messages.Message(10366), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

            using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
            {
                // The suggested name is the prefix, an underscore, a yyyyMMdd_HHmmss timestamp and
                // the extension. The user can still change it, and the name finally chosen is what
                // gets written.
                saveFileDialog1.FileName = strPrefixFileName + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss")
                                         + (bOverExcelLimit ? ".tsv" : ".xlsx");

                saveFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                saveFileDialog1.Filter = bOverExcelLimit
                    ? Messages.Message(10364)
                    : Messages.Message(2012) + "|" + Messages.Message(10364);
                saveFileDialog1.Title = Messages.Message(2013);
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes, so choosing a folder does not change where relative paths resolve.
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.OverwritePrompt = true;

                if (saveFileDialog1.ShowDialog(this) != DialogResult.OK)
                    return strResult;

                strResult = saveFileDialog1.FileName;
            }

            // Any exception from the write propagates to the caller, in which case the completion
            // message is not shown.
            WriteOutputWorkbook(strResult);
            MessageDialog.Show(this, Messages.Message(2014) + strResult + Messages.Message(2015)
                               + Messages.Message(2016), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return strResult;
        }

        /// <summary>
        /// フラット行配列 (<see cref="m_xWorkbook"/>) の内容をファイルに書き出す
        /// 共通ロック (<see cref="m_sheetLock"/>) を取得して処理し、取得前のマウス
        /// カーソルを終了時に復元する
        /// </summary>
        private void WriteOutputWorkbook(string strFileName)
        {
            // The cursor that was current before the call is saved and restored in the outer
            // finally block, so the wait cursor is cleared even when the write throws.
            System.Windows.Forms.Cursor holedCurosr = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // The sheet lock is held for the whole write, so a lookup result arriving on the
                // UI thread cannot change the workbook partway through the file.
                GetLock_wbv();
                try
                {
                    FileAuthorityDesigner.Core.OutputWorkbookFile.Write(m_xWorkbook, strFileName);
                }
                finally
                {
                    ReleaseLock_wbv();
                }
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = holedCurosr;
            }
        }

        /// <summary>
        /// 拡張クラスの共通メソッド
        /// フラット行配列 (<see cref="m_xWorkbook"/>) の内容で作った
        /// .xlsxを一時フォルダに保存して、既定のアプリケーション (Excel) で開く
        /// </summary>
        /// <param name="strPrefixFileName">出力ファイル名のプレフィックス</param>
        protected void OpenOutputWorkbookInExcel(string strPrefixFileName)
        {
            if (m_xWorkbook == null)
            {
                MessageDialog.Show(this, Messages.Message(2011), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Excelの制限を超える場合は開かない
            if (m_xWorkbook.IsOverExcelLimit)
            {
                MessageDialog.Show(this, Messages.Message(10365), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // 一時フォルダ配下に専用サブフォルダを作成して、そこに出力して開く
            string tempDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FAD_Open");
            // The subfolder is created if it is missing. It is also pruned on each call: .xlsx
            // files last written more than a day before now are deleted. A file that cannot be
            // deleted, for example because it is still open, is skipped silently.
            System.IO.Directory.CreateDirectory(tempDir);
            // 1日以上前に更新された一時ファイルは削除する
            foreach (string oldFile in System.IO.Directory.GetFiles(tempDir, "*.xlsx"))
            {
                try
                {
                    if (System.IO.File.GetLastWriteTime(oldFile) < DateTime.Now.AddDays(-1))
                        System.IO.File.Delete(oldFile);
                }
                catch (Exception) { /* 使用中などで削除できない場合は無視 */ }
            }
            // The timestamp is only to the second, so two opens with the same prefix in the same
            // second produce the same path, and the second write goes to that same file.
            string tempPath = System.IO.Path.Combine(tempDir, strPrefixFileName + "_"
                + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx");

            WriteOutputWorkbook(tempPath);

            // 既定アプリで開く
            try
            {
                // UseShellExecute opens the file with whatever application is associated with
                // .xlsx. A Win32Exception, such as when no application is associated, is reported
                // together with the written path so the user can open the file by hand. Other
                // exceptions propagate.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tempPath) { UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageDialog.Show(this, Messages.Message(10362) + tempPath, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion

        #region グループ/ユーザの表示処理

        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理の入力となる通常出力処理のパラメータを返す
        /// </summary>
        /// <returns></returns>
        protected virtual OutputThreadParam GetThreadParm()
        {
            // The base version throws. Queuing, cancel checks and counting all call it to reach
            // m_ThreadPoolParam, so every subclass that uses the lookup pipeline must override it.
            throw new Exception(Messages.Message(1011));
        }

        /// <summary>
        /// A separate lock used only to create the ordering object lazily, so threads that ask for
        /// it at the same time all receive one instance.
        /// </summary>
        private readonly object m_orderedDisplayGroupOrUserLock = new object();
        private Lib.OrderedCompletion m_orderedDisplayGroupOrUser;
        /// <summary>
        /// グループ/ユーザ名の表示処理を開始順に完了させる管理オブジェクト(遅延生成)。
        /// 書き込みはUIスレッドで行う。
        /// </summary>
        private Lib.OrderedCompletion OrderedDisplayGroupOrUser
        {
            get
            {
                lock (m_orderedDisplayGroupOrUserLock)
                {
                    // The ordering object is built with a writer that runs each completion through
                    // Lib.UI.Dispatcher.Invoke on this form, and an error handler that logs. Sheet
                    // writes made through Complete therefore happen on the UI thread.
                    return m_orderedDisplayGroupOrUser
                        ?? (m_orderedDisplayGroupOrUser =
                            new Lib.OrderedCompletion(write => Lib.UI.Dispatcher.Invoke(this, () => write()),
                                ex => FADLog.Error("OrderedDisplayGroupOrUser", ex)));
                }
            }
        }

        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理入力パラメータをクラスにセットして
        /// ThreadDisplayGroupOrUser_Subにわたす
        /// </summary>
        /// <param name="typeThreadDisplayGroupOrUser">グループ/ユーザの表示処理の種類</param>
        /// <param name="strNTAccount_LongName_Fixed">検索するユーザのアカウント名</param>
        /// <param name="nColumn_Auhtolity">表示先のカラム</param>
        /// <param name="strServerName_FileRoot">検索するユーザのサーバ名</param>
        protected void ThreadDisplayGroupOrUserByNTAccount(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser, string strNTAccount_LongName_Fixed, int nColumn_Auhtolity, string strServerName_FileRoot)
        {
            // Fills a parameter object keyed by NT account and server. The LDAP path field is left
            // null.
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strNTAccount_LongName_Fixed = strNTAccount_LongName_Fixed;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = strServerName_FileRoot;
            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理入力パラメータをクラスにセットして
        /// ThreadDisplayGroupOrUser_Subにわたす
        /// </summary>
        /// <param name="typeThreadDisplayGroupOrUser">グループ/ユーザの表示処理の種類</param>
        /// <param name="strLDAP_DN_Full">検索するユーザの完全パス（LDAPの）</param>
        /// <param name="nColumn_Auhtolity">表示先のカラム</param>
        protected void ThreadDisplayGroupOrUserByCN(TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser, string strLDAP_DN_Full, int nColumn_Auhtolity)
        {
            // Keyed by LDAP distinguished name only. The server is set to an empty string and the
            // NT account field is left null.
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = new ClassThreadDisplayGroupOrUser();
            classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser = typeThreadDisplayGroupOrUser;
            classThreadDisplayGroupOrUser.strLDAP_DN_Full = strLDAP_DN_Full;
            classThreadDisplayGroupOrUser.nColumn_Auhtolity = nColumn_Auhtolity;
            classThreadDisplayGroupOrUser.strServerName_FileRoot = "";
            ThreadDisplayGroupOrUser_Sub(classThreadDisplayGroupOrUser);
        }

        /// <summary>
        /// グループ/ユーザの表示処理入力パラメータ
        /// </summary>
        protected class ClassThreadDisplayGroupOrUser
        {
            /// <summary>
            /// Virtual_400 routes to the FADSheet lookup and display methods. Every other value
            /// goes to the UserMatrixSheet methods.
            /// </summary>
            public TypeThreadDisplayGroupOrUser typeThreadDisplayGroupOrUser;
            public int nColumn_Auhtolity;
            public string strLDAP_DN_Full;
            public string strNTAccount_LongName_Fixed;
            public string strServerName_FileRoot;
            /// <summary>
            /// Filled by the subclass lookup on a worker thread, then read by the display step.
            /// SetUserColumn_OF_FADSheet_OR_UserMatrixSheet passes it to the header writer.
            /// </summary>
            internal Lib.AccountProperty torvolio_NTAccountProperty;
            /// <summary>
            /// Set only in asynchronous mode. CompleteTicketWithoutWrite clears it so the same item
            /// is never completed twice.
            /// </summary>
            internal Lib.OrderedCompletion.Ticket ticket;
        }

        protected enum TypeThreadDisplayGroupOrUser
        {
            Virtual_UserList,
            Virtual_400
        }

        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理を、非同期モードでは
        /// スレッドプールへ、そうでなければ同じスレッドで実行する
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser">グループ/ユーザの表示処理入力パラメータ</param>
        private void ThreadDisplayGroupOrUser_Sub(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            try
            {
                // In asynchronous mode, the ticket is taken before queuing, so write order follows
                // the order of these calls and not the order in which lookups finish. The pending
                // counter is raised after queuing. In synchronous mode, there is no ticket or
                // counter increment, and the lookup and its display run inline on the calling
                // thread.
                if (DebugSwitch.IsAsynchronous)
                {
                    if (m_waitCallbackThreadDisplayGroupOrUser == null)
                    {
                        // The WaitCallback delegate is created once and reused for every queued
                        // item.
                        m_waitCallbackThreadDisplayGroupOrUser = new System.Threading.WaitCallback(ThreadPoolDisplayGroupOrUser);
                    }
                    // この項目の完了書き込みを開始順に行わせる
                    classThreadDisplayGroupOrUser.ticket = OrderedDisplayGroupOrUser.Begin();
                    System.Threading.ThreadPool.QueueUserWorkItem(m_waitCallbackThreadDisplayGroupOrUser, classThreadDisplayGroupOrUser);
                    GetThreadParm().m_ThreadPoolParam.AddCounter();
                }
                else
                {
                    ThreadPoolDisplayGroupOrUser(classThreadDisplayGroupOrUser);
                }
            }
            catch (System.Exception ex)
            {
                FADLog.Error("", ex);
                // On a queuing failure, the item's place in the start order is released without a
                // write, the display step runs on the UI thread with this exception, and the error
                // text is written into row 6 of the item's column under the sheet lock. A failure
                // during this recovery is only logged.
                CompleteTicketWithoutWrite(classThreadDisplayGroupOrUser);
                try
                {
                    Lib.UI.Dispatcher.Invoke(this, () => CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, ex));

                    GetLock_wbv();
                    try
                    {
                        GetSheetInfo().listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value
                            = "Error; ThreadDisplayGroupOrUser_Sub; Message=" + ex.Message + "; StackTrace=" + ex.StackTrace;
                    }
                    finally { ReleaseLock_wbv(); }
                }
                catch (System.Exception ex1)
                {
                    FADLog.Error("", ex1);
                }
            }
        }

        private System.Threading.WaitCallback m_waitCallbackThreadDisplayGroupOrUser = null;
        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理のスレッドプール側の処理
        /// ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRowまたは
        /// ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumnへ渡す
        /// </summary>
        /// <param name="state">グループ/ユーザの表示処理入力パラメータ</param>
        private void ThreadPoolDisplayGroupOrUser(object state)
        {
            // After a cancel, which is set by timeout or by closing the wait dialog, items still
            // queued skip their lookup. They release their ticket and lower the counter, so
            // ThreadComplate's wait can reach zero.
            if (GetThreadParm().m_ThreadPoolParam.GetIsCancel())
            {
                CompleteTicketWithoutWrite(state as ClassThreadDisplayGroupOrUser);
                GetThreadParm().m_ThreadPoolParam.SubtractCounter();
                return;
            }
            ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser = null;
            // A lookup exception is kept instead of being rethrown, so the display step still runs
            // and can show the error in the item's column.
            System.Exception exLookup = null;
            // 検索(重い処理)
            try
            {
                classThreadDisplayGroupOrUser = (ClassThreadDisplayGroupOrUser)state;
                if (state != null)
                {
                    if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser);
                    }
                    else
                    {
                        ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser);
                    }
                }
            }
            catch (System.Exception ex)
            {
                FADLog.Error("", ex);
                exLookup = ex;
            }
            // チケットがあれば開始順に書き込み、無ければこの場で書き込む
            if (classThreadDisplayGroupOrUser != null && classThreadDisplayGroupOrUser.ticket != null)
            {
                // In asynchronous mode, the display step is handed to the ordering object. That
                // runs it on the UI thread once all earlier tickets have completed, and it logs
                // any failure there.
                OrderedDisplayGroupOrUser.Complete(classThreadDisplayGroupOrUser.ticket,
                    () => CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, exLookup));
            }
            else
            {
                try
                {
                    // Without a ticket, which is the synchronous path, the display step runs
                    // directly on the current thread, and its exceptions are logged here.
                    CallBackDisplayGroupOrUser(classThreadDisplayGroupOrUser, exLookup);
                }
                catch (System.Exception ex)
                {
                    FADLog.Error("", ex);
                }
            }
        }
        /// <summary>
        /// チケットがあれば書き込みなしで完了させる
        /// </summary>
        private void CompleteTicketWithoutWrite(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            if (classThreadDisplayGroupOrUser != null && classThreadDisplayGroupOrUser.ticket != null)
            {
                // The field is cleared before Complete. A second call for the same item, for
                // example from a later error path, therefore finds no ticket and does nothing. A
                // null action completes the slot without writing anything.
                Lib.OrderedCompletion.Ticket ticket = classThreadDisplayGroupOrUser.ticket;
                classThreadDisplayGroupOrUser.ticket = null;
                OrderedDisplayGroupOrUser.Complete(ticket, null);
            }
        }

        /// <summary>
        /// virtual メソッド 検索種別ごとに処理は異なるためここには実装しない
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser">表示先のカラム情報が格納されている</param>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            // The base version throws. A subclass that queues Virtual_400 items must override this
            // lookup together with its matching display method.
            throw new Exception(Messages.Message(1012));
        }

        /// <summary>
        /// virtual メソッド 検索種別ごとに処理は異なるためここには実装しない
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser">表示先のカラム情報が格納されている</param>
        protected virtual void ThreadPoolDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser)
        {
            throw new Exception(Messages.Message(1013));
        }

        /// <summary>
        /// The display step for every type other than Virtual_400. The base version throws.
        /// </summary>
        protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, System.Exception param_ex)
        {
            throw new Exception(Messages.Message(1015));
        }
        /// <summary>
        /// virtual メソッド 検索完了後の画面表示処理。検索種別ごとに処理は異なるためここには実装しない
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser">グループ/ユーザの名称等が格納されている</param>
        /// <param name="param_ex">検索時のエラーオブジェクト。エラー情報に表示する</param>
        protected virtual void CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, System.Exception param_ex)
        {
            throw new Exception(Messages.Message(1014));
        }

        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの取得処理完了後に
        /// 検索種別ごとの画面表示処理サブメソッドへ引き渡す
        /// </summary>
        /// <param name="classThreadDisplayGroupOrUser">グループ/ユーザの表示処理の入力のクラス</param>
        /// <param name="param_ex">検索時のエラーオブジェクト</param>
        private void CallBackDisplayGroupOrUser(ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, System.Exception param_ex)
        {
            try
            {
                // The lock is taken inside try, so the finally block always runs. ReleaseLock_wbv
                // is harmless there even if the lock was not acquired. The subclass display write
                // runs while the lock is held.
                GetLock_wbv();
                if (classThreadDisplayGroupOrUser.typeThreadDisplayGroupOrUser == TypeThreadDisplayGroupOrUser.Virtual_400)
                {
                    CallBackDisplayGroupOrUser_Sub_Virtual_FADSheet_SetUserColumn_And_UserMatrix_AddRow(classThreadDisplayGroupOrUser, param_ex);
                }
                else
                {
                    CallBackDisplayGroupOrUser_Sub_Virtual_UserMatrixSheet_SetUserColumn(classThreadDisplayGroupOrUser, param_ex);
                }
            }
            catch (System.Exception ex)
            {
                FADLog.Error("", ex);
                try
                {
                    // The error text is written into row 6 of the item's column, still under the
                    // sheet lock, so the user sees the failure in the sheet itself.
                    GetSheetInfo().listWorkSheet.Cells[CONST_OUTPUT_EXCEL_ROW_Title_NTAccountGroupOrUser, classThreadDisplayGroupOrUser.nColumn_Auhtolity].Value
                        = "Error; CallBackDisplayGroupOrUser; Message=" + ex.Message + "; StackTrace=" + ex.StackTrace;
                }
                catch (System.Exception ex1)
                {
                    FADLog.Error("", ex1);
                }
            }
            finally
            {
                // The lock is released before the pending counter is lowered. When ThreadComplate
                // sees the counter reach zero, it can therefore show completion without waiting on
                // this lock.
                ReleaseLock_wbv();
                GetThreadParm().m_ThreadPoolParam.SubtractCounter();
            }
        }

        /// <summary>
        /// 拡張クラスの共通メソッド 検索種別に依らず同じロジックをまとめた処理
        /// </summary>
        /// <param name="wsInfo">表示先シートの情報。GetSheetInfo()で取得する</param>
        /// <param name="classThreadDisplayGroupOrUser">データ取得項目のベースの情報</param>
        /// <param name="param_ex">エラーオブジェクト。エラー情報に表示する</param>
        /// <param name="flg">列ヘッダの書き込みに渡すフラグ</param>
        protected void SetUserColumn_OF_FADSheet_OR_UserMatrixSheet(XSheetInfo wsInfo, ClassThreadDisplayGroupOrUser classThreadDisplayGroupOrUser, System.Exception param_ex, bool flg)
        {
            // Writes the item's column header from the lookup result, the lookup exception and the
            // caller's flag, all on the sheet from wsInfo.
            FileAuthorityDesigner.Core.AccountColumns.WriteHeader(wsInfo.listWorkSheet,
                classThreadDisplayGroupOrUser.nColumn_Auhtolity, classThreadDisplayGroupOrUser.torvolio_NTAccountProperty,
                param_ex, flg);
        }

        #endregion

        #region グループ/ユーザの表示のダイアログ
        /// <summary>
        /// Static, so the lock is shared by every instance of this form class and its subclasses,
        /// while the dialog it guards belongs to each instance.
        /// </summary>
        private static object syn_formWaitDialog = new object();
        private FormWaitDialog m_formWaitDialog;
        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理のスレッドプール
        /// で非同期に行うユーザグループの取得で時間を要する際のダイアログの処理
        /// </summary>
        /// <param name="strMessage">ダイアログのメッセージ</param>
        protected void CallBackformWaitDialog(string strMessage)
        {
            lock (syn_formWaitDialog)
            {
                if (m_formWaitDialog == null)
                {
                    // The dialog is created and shown modelessly, owned by this form, only on the
                    // first call. Later calls only replace its message. ThreadComplate calls this
                    // through the dispatcher, so it runs on the UI thread.
                    m_formWaitDialog = new FormWaitDialog();
                    m_formWaitDialog.Show(this);
                }
                m_formWaitDialog.SetMessage(strMessage);
            }
        }
        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理のスレッドプール
        /// で非同期に行うユーザグループの取得で時間を要する際のダイアログの判定処理
        /// </summary>
        protected bool IsBeingWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                // Returns false both when no dialog exists and when it has been hidden.
                // ThreadComplate treats false as the user having dismissed the wait, and cancels.
                if (m_formWaitDialog != null && m_formWaitDialog.Visible)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 拡張クラスの共通メソッド グループ/ユーザの表示処理のスレッドプール
        /// で非同期に行うユーザグループの取得の待ちダイアログを閉じる処理
        /// </summary>
        protected void CloseWaitDialog()
        {
            lock (syn_formWaitDialog)
            {
                if (m_formWaitDialog != null)
                {
                    // Closing and clearing the field happen on the UI thread, so the next
                    // CallBackformWaitDialog creates a new dialog.
                    Lib.UI.Dispatcher.Invoke(this, () => { m_formWaitDialog.Close(); m_formWaitDialog = null; });
                }
            }
        }

        #endregion

        #region メインの処理完了後に検索完了まで待つ

        /// <summary>
        /// Set at the start of ThreadComplate and read by its background thread. The elapsed time
        /// shown in the dialog therefore includes the first short polling phase.
        /// </summary>
        private System.DateTime m_dateTimeStart;
        // タイムアウト時間(秒)
        private const int TIMEOUT_SECOUND = 3600;
        /// <summary>
        /// Thread.Sleep takes milliseconds, so these constants mean 100 ms and 1000 ms. Five polls
        /// of 100 ms give about half a second before the wait dialog appears. After that, the
        /// counter is checked about once a second until the 3600 second timeout.
        /// </summary>
        private const int FIRST_WAIT_COUNT = 5;
        private const int FIRST_WAIT_SLEEP_SEC = 100;
        private const int SECOND_WAIT_SLEEP_SEC = 1000;

        /// <summary>
        /// 拡張クラスの共通メソッド 待ち時間処理
        /// グループ/ユーザの検索が行われている場合は待ち、
        /// 検索が無い場合は検索完了へ進む
        /// 少し待っても処理が終わっていない場合はダイアログを表示して完了まで待つ
        /// </summary>
        /// <param name="e">WindowsFormのコールバック処理の完了後の引数</param>
        protected void ThreadComplate(FormBase101_OutputThreadArgs e)
        {
            m_dateTimeStart = DateTime.Now;

            int nCount = 0;
            // 経過時間を待つ
            do
            {
                // The counter is still above zero, so the method sleeps and checks again. If the
                // counter drops to zero on, say, the third check, the loop ends there with no
                // dialog.
                if (GetThreadParm().m_ThreadPoolParam.GetCounter() > 0)
                {
                    System.Threading.Thread.Sleep(FIRST_WAIT_SLEEP_SEC);
                }
                else
                {
                    // Nothing is pending, so completion runs on the UI thread with no extra
                    // message.
                    Lib.UI.Dispatcher.Invoke(this, () => CallBackDisplayComplete(e, null));
                    return;
                }
                nCount++;
            } while (nCount < FIRST_WAIT_COUNT);

            // 処理の時間が長ければダイアログを表示する
            new System.Threading.Thread(() =>
            {
                // Set only on timeout. It is shown to the user by the completion step in the
                // finally block.
                string strOthreMessage = null;
                try
                {
                    // From here on, the wait runs on a background thread so the UI thread stays
                    // free to show the dialog and apply ordered results.
                    Lib.UI.Dispatcher.Invoke(this, () => CallBackformWaitDialog(Messages.Message(1018)));
                    TimeSpan tsp;
                    int nLocalAccountThread_Count;
                    do
                    {
                        System.Threading.Thread.Sleep(SECOND_WAIT_SLEEP_SEC);
                        tsp = System.DateTime.Now - this.m_dateTimeStart; // 経過時間
                        nLocalAccountThread_Count = GetThreadParm().m_ThreadPoolParam.GetCounter();
                        // After 3600 seconds, the timeout message is built, the cancel flag is set
                        // so queued items skip their lookup, and e.Cancelled sends completion to
                        // DisplayComplete_Cancel.
                        if (tsp.TotalSeconds >= TIMEOUT_SECOUND)
                        {
                            strOthreMessage = SEARCHACCOUNT
                                            + Messages.Message(1019)
                                            + System.Environment.NewLine + TIMEOUT_SECOUND.ToString() + Messages.Message(1020);

                            GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                            e.Cancelled = true;
                            break;
                        }
                        else
                        {
                            // While the dialog is still visible, its text is refreshed each second
                            // with elapsed whole seconds and the pending count. For example, 12.6
                            // seconds with 4 items pending shows 13 and 4.
                            if (IsBeingWaitDialog())
                            {
                                string strMessage
                                    = SEARCHACCOUNT
                            + Messages.Message(1021)
                                    + System.Environment.NewLine
                            + Messages.Message(1022) + tsp.TotalSeconds.ToString("0") + Messages.Message(1023)
                                    + System.Environment.NewLine
                            + Messages.Message(1024) + nLocalAccountThread_Count.ToString() + Messages.Message(1025)
                                    + System.Environment.NewLine
                            + TIMEOUT_SECOUND.ToString() + Messages.Message(1026);

                                Lib.UI.Dispatcher.Invoke(this, () => CallBackformWaitDialog(strMessage));
                            }
                            else
                            {
                                // A dialog that has gone away counts as a user cancel and is
                                // handled exactly like a timeout, but without the timeout message.
                                GetThreadParm().m_ThreadPoolParam.SetIsCancel();
                                e.Cancelled = true;
                                break;
                            }
                        }
                    } while (nLocalAccountThread_Count > 0);
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        // Any failure in the wait loop is reported on the UI thread. A failure of
                        // that report is swallowed so the finally block still runs.
                        Lib.UI.Dispatcher.Invoke(this, () => CallBackError(ex));
                    }
                    catch { }
                }
                finally
                {
                    try
                    {
                        // Completion runs exactly once on this path, on the UI thread, whether the
                        // wait ended normally, timed out, was cancelled or failed.
                        Lib.UI.Dispatcher.Invoke(this, () => CallBackDisplayComplete(e, strOthreMessage));
                    }
                    catch { }
                }
            }) { IsBackground = true }.Start();
        }
        private void CallBackDisplayComplete(FormBase101_OutputThreadArgs e, string strOthreMessage)
        {
            try
            {
                // The wait dialog is closed first so no result or error message appears behind it.
                CloseWaitDialog();

                try
                {
                    if (strOthreMessage != null)
                    {
                        MessageDialog.Show(this, strOthreMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // The precedence is fixed: an error from the main pass wins over a cancel, and
                    // a cancel wins over normal completion.
                    if (e.Error != null)
                    {
                        MessageDialog.Show(this, Messages.Message(346) + e.Error.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (e.Cancelled)
                    {
                        DisplayComplete_Cancel(e);
                    }
                    else
                    {
                        DisplayComplete_OK(e);
                    }
                }
                catch (Exception ex)
                {
                    // Failures in the message or completion overrides are shown with an error
                    // icon. Failures outside them, including in closing the dialog or in this
                    // inner handler, reach the outer handler below, which uses a warning icon.
                    FADLog.Error("", ex);
                    MessageDialog.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                FADLog.Error("", ex);
                MessageDialog.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs on every completion path. Subclasses must override it, because the base
                // version throws.
                DisplayComplete_FInaly(e);
            }

        }
        // 正常終了した場合の処理
        protected virtual void DisplayComplete_OK(FormBase101_OutputThreadArgs e)
        {
            // Called only when the main pass had no error and was not cancelled. The base version
            // throws, so a subclass must override it.
            throw new Exception(Messages.Message(1027));
        }
        // キャンセルされた場合の処理
        protected virtual void DisplayComplete_Cancel(FormBase101_OutputThreadArgs e)
        {
            // Called after a timeout, a dismissed wait dialog, or any other path that set
            // e.Cancelled. The base version throws.
            throw new Exception(Messages.Message(1028));
        }
        // 終了時に必ず行う処理
        protected virtual void DisplayComplete_FInaly(FormBase101_OutputThreadArgs e)
        {
            // Always called last, from CallBackDisplayComplete's finally block, even when the OK
            // or Cancel handler threw.
            throw new Exception(Messages.Message(1029));
        }

        #endregion
        #endregion
    }
}
