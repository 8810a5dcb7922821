/*
 * Stand-in for the maker's licence library PID.PIDCore, which cannot be had here. It knows no
 * licence: the status is NOT_EXIST and the edition FREE, it never reports or keeps a VALID status
 * (whatever a caller sets), and WriteLic refuses every key and writes nothing. Only the members
 * that the program calls are here.
 */
using System;

namespace PID
{
    public static class PIDCore
    {
        public enum LIC_STATUS { Empty, NOT_EXIST, VALID, EXPIRED, INVALID_KEY, NOT_REGIST, INVALID_MACHINE, INVALID_USER }

        public enum LIC_VERSION { FREE, PROFESSIONAL_2, ENTERPRISE }

        public static class PIDVersion
        {
            // The edition of a program without a licence.
            public const LIC_VERSION UNUSED = LIC_VERSION.FREE;
        }

        public sealed class GlobalPIDValues
        {
            public static readonly GlobalPIDValues pidValues = new GlobalPIDValues();

            private LIC_STATUS m_status = LIC_STATUS.NOT_EXIST;

            /// <summary>
            /// No licence can be valid here: VALID is kept as NOT_EXIST.
            /// </summary>
            public LIC_STATUS LicenceStatus
            {
                get { return m_status; }
                set { m_status = value == LIC_STATUS.VALID ? LIC_STATUS.NOT_EXIST : value; }
            }

            public LIC_VERSION VersionCode = LIC_VERSION.FREE;
            public string ProductCode = "0";
            public string GeneralCode = "";
            public DateTime TermOfValidity = DateTime.MinValue;

            public bool IsValid
            {
                get { return LicenceStatus == LIC_STATUS.VALID; }
            }

            public bool IsWithTimeLimit()
            {
                return false;
            }
        }

        /// <summary>
        /// Registers a licence key: every key is refused and nothing is written.
        /// </summary>
        public static LIC_STATUS WriteLic(string strKey)
        {
            return LIC_STATUS.INVALID_KEY;
        }
    }
}
