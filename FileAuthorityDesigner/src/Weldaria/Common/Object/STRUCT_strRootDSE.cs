/*
 * Holds one string field in a value-type wrapper.
 */
using System.Management;
using System;

namespace Weldaria.Common.Object
{
    public struct STRUCT_strRootDSE
    {
        /// <summary>
        /// Null when the struct is default-constructed.
        /// </summary>
        public string value;
    }
}
