/*
 * Holds a single string constant used as the Excel sheet password.
 */
using System;

namespace Weldaria.Common.Object
{
    public class TORVOLIO_DEFINE_ENVIROMENT_EXCEL
    {

        public static readonly string EXCEL_SHEET_PASSWORD = "<EXCEL_SHEET_PASSWORD>";

        public TORVOLIO_DEFINE_ENVIROMENT_EXCEL()
        {
        }
    }
}
