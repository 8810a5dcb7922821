/*
 * Integer IDs naming stored SQL. The value -1 marks SQL text that is typed directly, and 260200001
 * is the M_SequenceManagement query that GetSEQNo fills, edits and updates.
 */
using System;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// SQLID
    /// </summary>
    public class TORVOLIO_DEFINE_SQLID
    {
        //SQLIDは連番を記述ルールとする。
        public static readonly int SQLID_NOTHING_USER_DIRECT_INPUT_SQLSTRING = -1;
        public static readonly int SQLID_260200001_999_M_SequenceManagement = 260200001;
        public TORVOLIO_DEFINE_SQLID()
        {
        }
    }
}
