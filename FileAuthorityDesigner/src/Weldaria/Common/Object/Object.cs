/*
 * Three structs each wrap one public string field, giving separate types the compiler will not
 * mix.
 */
using System;
using System.Security.Principal;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// 固定內建用（NT AUTHORITY\SYSTEM）NT帳號字串
    /// </summary>
    public struct STRUCT_strNTAccount_LongName_FixBuiltIn
    {
        public string value;
    }
    /// <summary>
    /// 固定內建用（SYSTEM）NT帳號簡短字串
    /// </summary>
    public struct STRUCT_strNTAccount_ShortName
    {
        public string value;
    }
    /// <summary>
    /// Default instances of these structs hold null in value.
    /// </summary>
    public struct STRUCT_strServerName_FixBuiltIn
    {
        public string value;
    }
}
