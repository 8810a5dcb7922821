/*
 * Holds one group or user account name as a string in a value type.
 */
using System;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// グループ名・ユーザ名。
    /// </summary>
    public struct STRUCT_strNTAccount_CN
    {
        public string value;
    }

}
