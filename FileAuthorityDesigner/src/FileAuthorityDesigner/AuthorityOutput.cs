using System;
using System.Collections.Generic;
using System.Drawing;
using FileAuthorityDesigner.Lib;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner
{
    /// <summary>
    /// Reads the FAD sheet of an authority output workbook
    /// </summary>
    internal class AuthorityOutput
    {
        /// <summary>
        /// One object row of the FAD sheet. Only rows with both a full path and a tree level become
        /// entries.
        /// </summary>
        public class Entry
        {
            public string FullPath;
            public bool IsDirectory;
            public string Owner;

            public string InheritanceFlg;

            /// <summary>
            /// account -> permission text as written in the output
            /// </summary>
            public Dictionary<string, string> Authorities = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
        }

        /// <summary>
        /// Row and column indexes are zero-based. The account names sit on the row just above the
        /// first data row.
        /// </summary>
        private const int ROW_ACCOUNTNAME = 7;
        private const int ROW_DATA = 8;
        /// <summary>
        /// The data block is read from COL_FULLPATH to COL_INHERITANCEFLG, so the offsets into each
        /// row are 0 for the path, 1 for the tree level, 2 for the type, 5 for the owner and 15 for
        /// the inheritance flag.
        /// </summary>
        private const int COL_FULLPATH = 41;
        private const int COL_TREELEVEL = 42;
        private const int COL_ISDIRECTORY = 43;
        private const int COL_OWNER = 46;
        private const int COL_INHERITANCEFLG = 56;

        /// <summary>the first account column</summary>
        private const int COL_AUTHORITY = 57;

        /// <summary>the cell holding the output date</summary>
        private const int ROW_OUTPUTDATE = 1;

        private const int COL_OUTPUTDATE = 54;

        private const int ROW_OMITINHERITED = 3;

        /// <summary>the cell holding the incomplete mark (MarkIncomplete)</summary>
        private const int ROW_INCOMPLETE = 4;
        private const int COL_INCOMPLETE = 54;

        public const string INHERITANCEFLG_DIFF = "Diff";

        public const string INHERITANCEFLG_NINF = "NInf";

        /// <summary>the header background colour, also used by the report</summary>
        public static readonly Color HeaderBack = Color.FromArgb( 31, 78, 120 );

        // "F" = folder
        private const string SYMBOL_ISFOLDER = "F";

        /// <summary>the number of rows read at once</summary>
        private const int READ_ROWS = 2000;

        /// <summary>
        /// Stays "" when the date cell does not hold a number.
        /// </summary>
        public string OutputDate = "";
        public string FilePath;
        public List<Entry> Entries = new List<Entry>();

        /// <summary>
        /// Keyed case-insensitively. When a path appears twice, the first row wins and later rows
        /// are skipped.
        /// </summary>
        public Dictionary<string, Entry> ByPath = new Dictionary<string, Entry>( StringComparer.OrdinalIgnoreCase );

        /// <summary>account -> display name of the account column ("" when none)</summary>
        public Dictionary<string, string> DisplayNames = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );

        /// <summary>whether the output was written with inherited permissions omitted</summary>
        public bool IsOmitInherited;

        /// <summary>the incomplete mark of the output ("" when it is complete)</summary>
        public string IncompleteMark = "";

        /// <summary>the Root (the top row object) of the output</summary>
        public string Root
        {
            get
            {
                // An output with no data rows has "" as its Root.
                if ( Entries.Count <= 0 )
                {
                    return "";
                }
                return Entries[0].FullPath;
            }
        }

        /// <summary>
        /// Throws when the workbook has no sheet named exactly "FAD".
        /// </summary>
        public static AuthorityOutput Load( string strFilePath )
        {
            AuthorityOutput output = new AuthorityOutput();
            output.FilePath = strFilePath;

            string strPath = strFilePath;

            XWorkbook workbook = XlsxReader.Read( strPath );

            XSheet worksheet = null;
            foreach ( XSheet ws in workbook.Worksheets )
            {
                if ( ws.Name == "FAD" )
                {
                    worksheet = ws;
                    break;
                }
            }
            if ( worksheet == null )
            {
                throw new Exception( Messages.Message( 10120 ) + strFilePath );
            }

            // the output date
            object objOutputDate = worksheet.Cells[ROW_OUTPUTDATE, COL_OUTPUTDATE].Value;
            // A date cell is read back as a DateTime.
            if ( objOutputDate is DateTime ) objOutputDate = ( (DateTime)objOutputDate ).ToOADate();
            // Excel stores dates as OLE Automation serial numbers. A text or empty cell leaves
            // OutputDate as "".
            if ( objOutputDate is double )
            {
                output.OutputDate = DateTime.FromOADate( (double)objOutputDate ).ToString( "yyyy/MM/dd HH:mm:ss" );
            }

            // the IsOmitInherited flag (an empty cell reads as false)
            output.IsOmitInherited = ToText( worksheet.Cells[ROW_OMITINHERITED, 53].Value ) != "";
            output.IncompleteMark = ToText( worksheet.Cells[ROW_INCOMPLETE, COL_INCOMPLETE].Value );

            // The used range starts at row 0: the last row and the last column holding a cell.
            int nLastRow = worksheet.RowCount - 1;
            int nLastColumn = LastColumn( worksheet );

            // the account columns
            Dictionary<int, string> accountColumns = new Dictionary<int, string>();
            // Stays at COL_INHERITANCEFLG when no account header is found, which makes the per-row
            // account read below be skipped.
            int nLastAccountColumn = COL_INHERITANCEFLG;
            if ( nLastColumn >= COL_AUTHORITY )
            {
                object[,] accountNames = Values( worksheet, ROW_ACCOUNTNAME, COL_AUTHORITY, ROW_ACCOUNTNAME, nLastColumn );
                for ( int k = 0; k <= accountNames.GetUpperBound( 1 ); k++ )
                {
                    string account = ToText( accountNames[0, k] );
                    if ( account == "" )
                    {
                        continue;
                    }

                    // an account cell may hold "account;display name"
                    string sid = account;
                    string display = "";
                    int nSplit = account.IndexOf( ";" );
                    if ( nSplit >= 0 )
                    {
                        sid = account.Substring( 0, nSplit );
                        display = account.Substring( nSplit + 1 );
                    }

                    // Keyed by absolute column, so a blank header leaves a gap instead of shifting
                    // the later accounts.
                    accountColumns[COL_AUTHORITY + k] = sid;
                    output.DisplayNames[sid] = display;
                    // Ends as the last non-empty header, so trailing blank header columns are not
                    // read for each row.
                    nLastAccountColumn = COL_AUTHORITY + k;
                }
            }

            // read the data rows in chunks
            for ( int i = ROW_DATA; i <= nLastRow; i += READ_ROWS )
            {
                // Reading in blocks of READ_ROWS bounds the array size. For example, data rows
                // 8..4500 are read as 8-2007, 2008-4007 and 4008-4500.
                int i2 = Math.Min( nLastRow, i + READ_ROWS - 1 );

                object[,] values = Values( worksheet, i, COL_FULLPATH, i2, COL_INHERITANCEFLG );
                object[,] authoritys = ( nLastAccountColumn >= COL_AUTHORITY )
                    ? Values( worksheet, i, COL_AUTHORITY, i2, nLastAccountColumn )
                    : null;

                for ( int r = 0; r <= i2 - i; r++ )
                {
                    string fullPath = ToText( values[r, 0] );
                    if ( fullPath == "" )
                    {
                        continue;
                    }
                    // Rows without a tree level are not object rows and are skipped.
                    if ( ToText( values[r, 1] ) == "" )
                    {
                        continue;
                    }
                    if ( output.ByPath.ContainsKey( fullPath ) )
                    {
                        continue;
                    }

                    Entry entry = new Entry();
                    entry.FullPath = fullPath;
                    entry.IsDirectory = ToText( values[r, 2] ) == SYMBOL_ISFOLDER;
                    entry.Owner = ToText( values[r, 5] );
                    entry.InheritanceFlg = ToText( values[r, 15] );

                    if ( authoritys != null )
                    {
                        foreach ( KeyValuePair<int, string> col in accountColumns )
                        {
                            // The account block starts at COL_AUTHORITY, so column 60 maps to
                            // index 3.
                            string authority = ToText( authoritys[r, col.Key - COL_AUTHORITY] );
                            // Empty cells are not stored, so Authorities holds only the accounts
                            // that have permission text.
                            if ( authority != "" )
                            {
                                entry.Authorities[col.Value] = authority;
                            }
                        }
                    }

                    output.Entries.Add( entry );
                    output.ByPath.Add( fullPath, entry );
                }
            }

            return output;
        }

        /// <summary>
        /// the values of a block of cells, indexed from 0
        /// </summary>
        private static object[,] Values( XSheet sheet, int nRow1, int nColumn1, int nRow2, int nColumn2 )
        {
            object[,] values = new object[nRow2 - nRow1 + 1, nColumn2 - nColumn1 + 1];
            for ( int r = nRow1; r <= nRow2; r++ )
            {
                XRow row = sheet.GetRow( r );
                for ( int c = nColumn1; row != null && c <= nColumn2; c++ )
                {
                    values[r - nRow1, c - nColumn1] = row.GetValue( c );
                }
            }
            return values;
        }

        /// <summary>
        /// the last column holding a cell on any row (-1 for an empty sheet)
        /// </summary>
        private static int LastColumn( XSheet sheet )
        {
            int nLast = -1;
            for ( int r = 0; r < sheet.RowCount; r++ )
            {
                XRow row = sheet.GetRow( r );
                if ( row != null && row.Count > 0 )
                {
                    nLast = Math.Max( nLast, row.ColumnAt( row.Count - 1 ) );
                }
            }
            return nLast;
        }

        /// <summary>
        /// A path typed in a box or read from a cell, as text: trimmed, "" for none.
        /// </summary>
        public static string ToPathText( object value )
        {
            return ToText( value );
        }

        /// <summary>
        /// The mark for an output whose rows may lack permission data: when permissions were asked
        /// for and the run stopped early, or the free edition's limit switched them off during the
        /// run (IsAuthorityOutput is then false). "" for a complete output.
        /// </summary>
        public static string IncompleteMarkFor( bool IsAuthorityChecked, bool IsAuthorityOutput, bool LicencePassed, bool IsIncomplete )
        {
            if ( !IsAuthorityChecked )
            {
                return "";
            }
            if ( IsIncomplete )
            {
                return "Incomplete:Stopped";
            }
            return ( LicencePassed || IsAuthorityOutput ) ? "" : "Incomplete:Licence";
        }

        /// <summary>
        /// Writes the incomplete mark into the header of the FAD sheet, where Load reads it back.
        /// </summary>
        public static void MarkIncomplete( XSheet sheet, string strMark )
        {
            sheet.Cells[ROW_INCOMPLETE, COL_INCOMPLETE].Value = strMark;
        }

        /// <summary>
        /// the trimmed text of a cell value ("" for an empty cell)
        /// </summary>
        private static string ToText( object value )
        {
            if ( value == null )
            {
                return "";
            }
            // Trimming makes a cell holding only whitespace count as empty. Numbers come back as
            // their ToString text.
            return value.ToString().Trim();
        }
    }
}
