/*
 * Named integer constants used in place of literal array positions and element counts, so array
 * code can use a name instead of a bare number. Positions run from -1 to 5 and counts from 0 to 5,
 * and each name equals the number it spells. Only static members exist, so an instance carries no
 * state.
 */
using System;

namespace Weldaria.Common.Object
{
    /// <summary>
    /// Arrayを利用するルーチンで使う生の数値を置き換える為に使用する定数
    /// </summary>
    public class TORVOLIO_DEFINE_ARRAY
    {
        //ポジション
        public static readonly int ARRAY_POSITION_MINUS_1 = -1;

        public static readonly int ARRAY_POSITION_ZERO = 0;

        public static readonly int ARRAY_POSITION_1 = 1;

        public static readonly int ARRAY_POSITION_2 = 2;

        public static readonly int ARRAY_POSITION_3 = 3;

        public static readonly int ARRAY_POSITION_4 = 4;

        public static readonly int ARRAY_POSITION_5 = 5;

        //数
        public static readonly int ARRAY_COUNT_ZERO = 0;

        public static readonly int ARRAY_COUNT_1 = 1;

        public static readonly int ARRAY_COUNT_2 = 2;

        public static readonly int ARRAY_COUNT_3 = 3;

        public static readonly int ARRAY_COUNT_4 = 4;

        public static readonly int ARRAY_COUNT_5 = 5;

        public TORVOLIO_DEFINE_ARRAY()
        {
        }
    }
}
