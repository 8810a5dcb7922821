using System;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// 序列化结构体[strLDAP_RelativeDistinguishedName]
    /// </summary>
    public struct STRUCT_strLDAP_RelativeDistinguishedName
    {
        /// <summary>
        /// 转换值，屏蔽Null.
        /// </summary>
        public string value;
    }
}
