/*
 * Adds organization file paths and sequence-number allocation on top of
 * TorvoLio_DBMacro1_0_0_0_Functions_DBState. Init forwards the scopes and request details to the
 * base class and then calls GetTORVOLIO_MSQL. The path getters read string entries from
 * m_htOrganizationScope. GetSEQNo reads a counter row, increments it and writes it back inside one
 * User_Key transaction.
 */
using System;
using WeldariaDB.Common.Object;
using WeldariaDB.Common.Database;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Data.SqlClient;


namespace Weldaria.Common.Object
{
    public class TorvoLio_DBMacro1_3_0_0_M_SQL_WeldariaDB_UserDB : TorvoLio_DBMacro1_0_0_0_Functions_DBState
    {
        protected void Init(System.Collections.Hashtable m_htOrganizationScope
                                     , System.Collections.Hashtable p_htApplicationScope
                                     , string p_strIPAddress
                                     , string p_strSessionID
                                     , string p_strUserID
                                     , string p_strBrowserID
                                     , string p_strFormCode)
        {
            // base.Init runs first, so GetTORVOLIO_MSQL is reached only after the base has
            // received the scopes and request details.
            base.Init(m_htOrganizationScope
                               , p_htApplicationScope
                               , p_strIPAddress
                               , p_strSessionID
                               , p_strUserID
                               , p_strBrowserID
                               , p_strFormCode);

            GetTORVOLIO_MSQL();
        }
        /// ===================================================================================

        public string GetFilePath_Application_Template()
        {
            // Hashtable returns null for a missing key, so calling this getter before the key is
            // present throws NullReferenceException from ToString; the other getters behave the
            // same way.
            return m_htOrganizationScope["FilePath_Application_Template"].ToString();
        }

        public string GetFilePath_Application_Organization_Template()
        {
            return m_htOrganizationScope["FilePath_Application_Organization_Template"].ToString();
        }

        public string GetFilePath_Application_Organization_Temporary()
        {
            return m_htOrganizationScope["FilePath_Application_Organization_Temporary"].ToString();
        }

        public string GetFilePath_Application_Organization_Temporary_FileName(string p_strTempleteFileName)
        {
            // The suffix is an underscore, the organization SEQNo, the user SEQNo and a
            // yyyyMMddHHmmss timestamp. For example, organization 3 and user 7 give _3_7_ followed
            // by 14 digits. Two calls in the same second for the same user yield the same name.
            return GetFilePath_Application_Organization_Temporary() + "/" + TorvoLio_ToolString.MakeFileNameAddSufix(p_strTempleteFileName, "_" + m_strOrganizationSEQNo + "_" + m_strUserSEQNo + "_" + DateTime.Now.ToString("yyyyMMddHHmmss"));
        }

        public string GetFilePath_Organization_ImageData()
        {
            return m_htOrganizationScope["FilePath_Organization_ImageData"].ToString();
        }

        public string GetFilePath_Organization_ImageData_Trush()
        {
            return m_htOrganizationScope["FilePath_Organization_ImageData_Trush"].ToString();
        }

        /// <summary>
        /// メソッド名 : SEQNo自動作成
        /// 説明 : 汎用のSEQNo作成メソッド、個別に設定を行う場合は汎用のSEQNo管理テーブルに
        ///        登録する必要がある
        /// 作成日 : 2014/5/30
        /// パラメータ:  
        ///     p_str01TableCode : 取得テーブルコード1-(テーブル記号) 
        /// 戻り値 :  
        ///     取得SequenceNo
        /// </summary>
        /// <returns></returns>
        public int GetSEQNo(string p_str01TableCode)
        {
            // Any failure after the transaction opens is rolled back in the catch and rethrown.
            // This includes an empty result, where Rows[0] throws.
            try
            {
                //【1】トランザクション管理開始
                BeginTran_ReadCommitted(DBMacro_DB_Index.User_Key);

                //【2】シーケンス取得
                int intSeqNo = 0;
                // 同SEQNoが登録済みである場合は対象DBを空振り状態で取得
                Fill(TORVOLIO_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement, new string[] { p_str01TableCode });
                // SEQNo管理テーブルからNoを取得
                // 取得Noを＋１して管理テーブル登録
                intSeqNo = (int)Tables(TORVOLIO_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement).Rows[0]["SequenceNo"];
                // The row is changed in memory only, and Update then writes it back before
                // CommitTran. For example, a stored 41 becomes 42.
                Tables(TORVOLIO_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement).Rows[0]["SequenceNo"] = intSeqNo + 1;
                Update(TORVOLIO_DEFINE_SQLID.SQLID_260200001_999_M_SequenceManagement);

                //【3】トランザクション管理待ち
                CommitTran(DBMacro_DB_Index.User_Key);

                // Returns the value read before the increment, so with 41 stored the caller gets
                // 41 and the next call gets 42.
                return intSeqNo;
            }
            catch (Exception ex)
            {

                RollbackTran(DBMacro_DB_Index.User_Key);

                throw ex;
            }
        }
    }
}
