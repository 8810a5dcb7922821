/*
 * Integer result codes: zero means no error, and both exception codes share -1.
 */
using System;

namespace Weldaria.Common.Object
{
    public static class TORVOLIO_DEFINE_ERROR
    {
        public static readonly int NOT_ERROR = 0;
        public static readonly int DB_EXCEPTION = -1;
        public static readonly int THREAD_EXCEPTION = -1;
    }
}
