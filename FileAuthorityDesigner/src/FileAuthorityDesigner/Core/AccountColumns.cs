/*
 * Writes the header of one account column for both the user matrix and the authority sheets, in
 * one of three ways. When an exception is passed, only an error text goes in the user-name row and
 * the exception is logged. With no account, the group row gets ERROR_GROUPORUSER and the name row
 * a lookup-failure message, which is also logged. Otherwise the sort order and name are written,
 * and the group, user and full-name rows are shaded with the account's colour unless it is empty
 * or IsNoColor is set.
 */
using System;
using System.Drawing;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.Core
{
    /// <summary>
    /// ユーザーマトリックスと権限一覧の両シートで共通な、列ヘッダ描画ロジックです。
    /// </summary>
    internal static class AccountColumns
    {
        public const int ERROR_GROUPORUSER = 99;

        public static void WriteHeader(XSheet sheet, int nColumn, AccountProperty account, Exception ex, bool IsNoColor)
        {
            if (ex == null)
            {
                if (account == null)
                {
                    sheet.Cells[FADDefine.ROW_5_GROUP_NAME, nColumn].Value = ERROR_GROUPORUSER;
                    string strMSG = Messages.Message(FADDefine.MESSAGE_0000001007_Error_CannotADSearch) + " (@TorvoLio_FormBase400_SpreadGear_CommonFunc.DispalyGroupName.SetUserColumn_OF_FADSheet_OR_UserMatrixSheet)";
                    sheet.Cells[FADDefine.ROW_6_USER_NAME, nColumn].Value = strMSG;
                    FADLog.Error("", new Exception(strMSG));
                    return;
                }
                sheet.Cells[FADDefine.ROW_5_GROUP_NAME, nColumn].Value = account.GroupUserSortOrder;
                sheet.Cells[FADDefine.ROW_6_USER_NAME, nColumn].Value = account.GroupOrUserName;

                Color cl = OutputColors.GroupOrUser(account);
                if (cl != Color.Empty && !IsNoColor)
                {
                    sheet.Cells[FADDefine.ROW_5_GROUP_NAME, nColumn].Interior.Color = cl;
                    sheet.Cells[FADDefine.ROW_6_USER_NAME, nColumn].Interior.Color = cl;
                    sheet.Cells[FADDefine.ROW_7_TORVOLIO_FULLNAME, nColumn].Interior.Color = cl;
                }
            }
            else
            {
                string strMSG = "Error; " + ex.Message;
                sheet.Cells[FADDefine.ROW_6_USER_NAME, nColumn].Value = strMSG;
                FADLog.Error(strMSG, ex);
            }
        }
    }
}
