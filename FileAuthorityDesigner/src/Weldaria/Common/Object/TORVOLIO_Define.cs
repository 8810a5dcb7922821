/*
 * A settable static default for the TORVOLIO_DEFINE_SYNCHRO mode, starting as asynchronous. It is
 * not readonly, so any code may change it for every later reader.
 */
using System;
using WeldariaDB.Common.Define;
using WeldariaDB.Common.Database;

namespace Weldaria.Common.Object
{
    public static class TORVOLIO_Define
    {

        /// <summary>
        /// 他系への出力機能を使用する場合
        ///         現在は社モードが他系へ出力する事を計画している。
        /// </summary>
        public static TORVOLIO_DEFINE_SYNCHRO TORVOLIO_DEFINE_SYNCHRO_FOR_DEBUG = TORVOLIO_DEFINE_SYNCHRO.asynchronous;
    }
}
