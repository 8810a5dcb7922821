using System;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// 序列化结构体[strCN_Name_LongName]
    /// </summary>
    public struct STRUCT_strCN_Name_LongName
    {
        /// <summary>
        /// 转换值，屏蔽Null.
        /// </summary>
        public string value;
    }
}
