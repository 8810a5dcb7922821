/*
 * Holds one shared integer constant, DB_INDEX_MAXCOUNT, set to 4.
 */
using System;

namespace Weldaria.Common.Object
{
    public class TORVOLIO_DB_MACRO
    {
       public static readonly int DB_INDEX_MAXCOUNT = 4;
    }
}
