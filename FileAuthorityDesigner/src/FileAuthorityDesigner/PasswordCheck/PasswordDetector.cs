/*
 * Tells whether a document needs a password to open, from its content: Office documents (an
 * encrypted OOXML file is an OLE compound file holding EncryptedPackage; Word 97-2003 sets the
 * fEncrypted bit of its FIB, Excel 97-2003 has a FILEPASS record, PowerPoint 97-2003 an
 * EncryptedSummary stream), PDF (an /Encrypt entry) and ZIP (entries with the encrypted flag).
 * Files are only read, shared with other users (QuietFile).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FileAuthorityDesigner.Lib;

namespace FileAuthorityDesigner.PasswordCheck
{
    /// <summary>
    /// Every file read in this file is opened through OpenRead, so a document that is open in
    /// another program can still be checked.
    /// </summary>
    internal static class QuietFile
    {
        /// <summary>
        /// Opens for reading without keeping others from reading, writing or deleting the file.
        /// </summary>
        public static FileStream OpenRead(string strPath, int nBufferSize, FileOptions options)
        {
            // FileMode.Open throws FileNotFoundException, which is an IOException, for a missing
            // path; Check reports that as Error with the unreadable note.
            return new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, nBufferSize, options);
        }
    }

    internal static class PasswordDetector
    {
        /// <summary>
        /// Each value equals the matching FPMain return code, so casting a Result to int gives that
        /// code.
        /// </summary>
        public enum Result
        {
            Protected = FPMain.RET_PROTECT,
            NotProtected = FPMain.RET_UNPROTECT,
            BadFile = FPMain.RET_BAD_FILE,
            Error = FPMain.RET_ERROR,
        }

        /// <summary>
        /// These are message ids for Messages.Message; Check keeps the note of the tested format
        /// only when the file turns out protected.
        /// </summary>
        private const int NOTE_OOXML = 10408;
        private const int NOTE_LEGACY_OFFICE = 10410;
        private const int NOTE_PDF = 10418;
        private const int NOTE_ZIP = 10420;
        private const int NOTE_UNREADABLE = 10421;
        private const int NOTE_BAD_FILE = 10422;

        /// <summary>
        /// Entries are lower-case because IsTarget and Check lower the extension before comparing.
        /// </summary>
        private static readonly string[] s_ooxml = { ".docx", ".docm", ".xlsx", ".xlsm", ".xlsb", ".pptx", ".pptm" };
        private static readonly string[] s_legacy = { ".doc", ".xls", ".ppt" };
        /// <summary>
        /// These bytes are compared with the first 8 bytes of a file to tell an OLE compound file.
        /// </summary>
        private static readonly byte[] s_cfbMagic = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        public static bool IsTarget(string strPath)
        {
            // A path without an extension gives "", which matches no list, so such a file is not a
            // target.
            string ext = Path.GetExtension(strPath).ToLowerInvariant();
            return s_ooxml.Contains(ext) || s_legacy.Contains(ext) || ext == ".pdf" || ext == ".zip";
        }

        /// <summary>
        /// note: the message that says what was found (0 with error set when reading failed).
        /// </summary>
        public static Result Check(string strPath, out int note, out string error)
        {
            note = 0;
            error = null;
            try
            {
                // The stream is disposed on every return path, including the two exception returns
                // below.
                using (FileStream file = QuietFile.OpenRead(strPath, 65536, FileOptions.SequentialScan))
                {
                    string ext = Path.GetExtension(strPath).ToLowerInvariant();
                    Result result;
                    if (ext == ".pdf")
                    {
                        result = CheckPdf(file);
                        note = NOTE_PDF;
                    }
                    else if (ext == ".zip")
                    {
                        result = CheckZip(file);
                        note = NOTE_ZIP;
                    }
                    else
                    {
                        // Every extension other than .pdf and .zip comes here, whether or not
                        // IsTarget would accept it; CheckOffice sets the note itself.
                        result = CheckOffice(file, ext, ref note);
                    }
                    // The note is rewritten from the result: BadFile always gets the bad-file
                    // note, NotProtected clears it to 0, and only Protected keeps the format's
                    // note.
                    if (result == Result.BadFile)
                    {
                        note = NOTE_BAD_FILE;
                    }
                    else if (result == Result.NotProtected)
                    {
                        note = 0;
                    }
                    return result;
                }
            }
            catch (IOException e)
            {
                // Only this exception type and UnauthorizedAccessException become Error with
                // NOTE_UNREADABLE and the exception's message; any other exception is not caught
                // here and reaches the caller.
                note = NOTE_UNREADABLE;
                error = e.Message;
                return Result.Error;
            }
            catch (UnauthorizedAccessException e)
            {
                note = NOTE_UNREADABLE;
                error = e.Message;
                return Result.Error;
            }
        }

        /// <summary>
        /// The notes-column text of the permission report for a protected file; null otherwise.
        /// </summary>
        public static string OutputText(string strPath)
        {
            int note;
            string error;
            // Not protected, bad and unreadable files all give null.
            if (Check(strPath, out note, out error) != Result.Protected)
            {
                return null;
            }
            // The text is message 10414 followed by the format's note message in parentheses.
            return Messages.Message(10414) + " (" + Messages.Message(note) + ")";
        }

        private static byte[] Read(Stream file, long offset, int length)
        {
            // The length is clamped to the bytes left after offset and is never negative: for a
            // 100-byte file, offset 90 and length 22 give a 10-byte buffer, and an offset past the
            // end gives an empty one.
            byte[] buffer = new byte[Math.Max(0, (int)Math.Min(length, file.Length - offset))];
            file.Position = offset;
            int read = 0;
            // Stream.Read may return fewer bytes than asked, so this loops until the buffer is
            // full or Read returns 0.
            while (read < buffer.Length)
            {
                int n = file.Read(buffer, read, buffer.Length - read);
                if (n == 0) { break; }
                read += n;
            }
            return buffer;
        }

        private static Result CheckPdf(Stream file)
        {
            // A file shorter than 5 bytes gives a shorter string, so it counts as BadFile.
            if (Encoding.ASCII.GetString(Read(file, 0, 5)) != "%PDF-")
            {
                return Result.BadFile;
            }
            // The trailer (or cross-reference stream) naming the encryption is near the end; a
            // linearized file repeats it near the start.
            string head = Encoding.ASCII.GetString(Read(file, 0, 65536));
            // For a file of 64 KB or less, both windows cover the whole file. The search is
            // case-sensitive over ASCII-decoded text, where bytes above 0x7F become '?', so the
            // ASCII name is still found.
            string tail = Encoding.ASCII.GetString(Read(file, Math.Max(0, file.Length - 65536), 65536));
            return head.Contains("/Encrypt") || tail.Contains("/Encrypt") ? Result.Protected : Result.NotProtected;
        }

        /// <summary>
        /// The central directory, found through its end record, flags each entry.
        /// </summary>
        private static Result CheckZip(Stream file)
        {
            // 65557 is the 22-byte end record plus the longest possible 65535-byte archive
            // comment, so a ZIP's end record always lies inside this window.
            byte[] tail = Read(file, Math.Max(0, file.Length - 65557), 65557);
            int end = -1;
            // The scan runs backward from the last position where a whole 22-byte record fits, so
            // the record nearest the end wins; a file under 22 bytes skips the loop and is
            // BadFile.
            for (int i = tail.Length - 22; i >= 0 && end < 0; i--)
            {
                if (tail[i] == 0x50 && tail[i + 1] == 0x4B && tail[i + 2] == 5 && tail[i + 3] == 6) { end = i; }
            }
            if (end < 0)
            {
                return Result.BadFile;
            }
            // The end record gives the total entry count at offset 10, the directory size at 12
            // and the directory offset, from the start of the file, at 16.
            int entries = BitConverter.ToUInt16(tail, end + 10);
            long offset = BitConverter.ToUInt32(tail, end + 16);
            byte[] directory = Read(file, offset, (int)BitConverter.ToUInt32(tail, end + 12));
            int pos = 0;
            // An archive with no entries falls through to NotProtected.
            for (int i = 0; i < entries; i++)
            {
                // Each fixed 46-byte header must fit in the bytes read and start with the central
                // directory header signature; otherwise the file is BadFile.
                if (pos + 46 > directory.Length || BitConverter.ToUInt32(directory, pos) != 0x02014B50)
                {
                    return Result.BadFile;
                }
                // Bit 0 of the general-purpose flag at offset 8 marks an encrypted entry, and the
                // first such entry makes the file Protected.
                if ((BitConverter.ToUInt16(directory, pos + 8) & 1) != 0)
                {
                    return Result.Protected;
                }
                // The next header follows the name, extra field and comment, whose lengths sit at
                // 28, 30 and 32: a 10-byte name with no extra field or comment advances pos by 56.
                pos += 46 + BitConverter.ToUInt16(directory, pos + 28) + BitConverter.ToUInt16(directory, pos + 30) + BitConverter.ToUInt16(directory, pos + 32);
            }
            return Result.NotProtected;
        }

        private static Result CheckOffice(Stream file, string ext, ref int note)
        {
            byte[] magic = Read(file, 0, 8);
            bool IsCompound = magic.Length == 8 && magic.SequenceEqual(s_cfbMagic);
            if (s_ooxml.Contains(ext))
            {
                note = NOTE_OOXML;
                // An OOXML-named file that starts with the ZIP local header bytes is an
                // unencrypted package, so it is NotProtected without further checks.
                if (magic.Length >= 4 && magic[0] == 0x50 && magic[1] == 0x4B)
                {
                    return Result.NotProtected;
                }
                // Otherwise only a compound file holding EncryptedPackage is Protected; anything
                // else with an OOXML extension is BadFile.
                return IsCompound && new CompoundFile(file).Has("EncryptedPackage") ? Result.Protected : Result.BadFile;
            }
            note = NOTE_LEGACY_OFFICE;
            if (!IsCompound)
            {
                return Result.BadFile;
            }
            CompoundFile compound = new CompoundFile(file);
            switch (ext)
            {
                case ".doc":
                    byte[] fib = compound.ReadStream("WordDocument", 12);
                    if (fib == null || fib.Length < 12) { return Result.BadFile; }
                    // Only the first 12 bytes of WordDocument are read, since the 16-bit flags at
                    // offset 10 carry the encrypted bit.
                    return (BitConverter.ToUInt16(fib, 10) & 0x0100) != 0 ? Result.Protected : Result.NotProtected;
                case ".xls":
                    // Workbook is tried first and Book second; up to 64 KB of the stream is read.
                    byte[] book = compound.ReadStream("Workbook", 65536) ?? compound.ReadStream("Book", 65536);
                    if (book == null) { return Result.BadFile; }
                    // Records: type, length, data; FILEPASS (0x2F) comes before the first EOF (0x0A).
                    for (int pos = 0; pos + 4 <= book.Length;)
                    {
                        // A record at 0 with length 16 moves pos to 20. The walk stops when fewer
                        // than 4 bytes remain, so a FILEPASS that appears neither before EOF nor
                        // within the read bytes gives NotProtected.
                        int type = BitConverter.ToUInt16(book, pos);
                        if (type == 0x2F) { return Result.Protected; }
                        if (type == 0x0A) { break; }
                        pos += 4 + BitConverter.ToUInt16(book, pos + 2);
                    }
                    return Result.NotProtected;
                default:
                    // .ppt and any other extension that reaches this point are judged by the
                    // EncryptedSummary stream.
                    return compound.Has("EncryptedSummary") ? Result.Protected : Result.NotProtected;
            }
        }

        /// <summary>
        /// Just enough of an OLE compound file to find a stream by name and read its start.
        /// </summary>
        private class CompoundFile
        {
            private readonly Stream m_file;
            private readonly int m_sectorSize;
            /// <summary>
            /// Entry n of the FAT holds the sector that follows sector n in its chain.
            /// </summary>
            private readonly List<int> m_fat = new List<int>();
            /// <summary>
            /// Raw 128-byte directory entries in directory order; entry 0 is the root, whose chain
            /// is the mini stream.
            /// </summary>
            private readonly List<byte[]> m_entries = new List<byte[]>();

            public CompoundFile(Stream file)
            {
                m_file = file;
                byte[] header = Read(file, 0, 512);
                // The sector shift at offset 30 sets the size: a shift of 9 gives 512-byte
                // sectors, and 12 gives 4096.
                m_sectorSize = 1 << BitConverter.ToUInt16(header, 30);
                List<int> fatSectors = new List<int>();
                // The header lists up to 109 FAT sector numbers from offset 76; negative values
                // are markers, not sectors, and are skipped.
                for (int i = 0; i < 109; i++)
                {
                    int sector = BitConverter.ToInt32(header, 76 + 4 * i);
                    if (sector >= 0) { fatSectors.Add(sector); }
                }
                // Further FAT sector numbers come from DIFAT sectors, chained from header offset
                // 68. Each holds sectorSize/4 - 1 numbers, and its last 4 bytes name the next one.
                // The walk stops at a negative link or once 1<<20 numbers are collected.
                for (int difat = BitConverter.ToInt32(header, 68); difat >= 0 && fatSectors.Count < 1 << 20;)
                {
                    byte[] block = Sector(difat);
                    for (int i = 0; i < m_sectorSize / 4 - 1; i++)
                    {
                        int sector = BitConverter.ToInt32(block, 4 * i);
                        if (sector >= 0) { fatSectors.Add(sector); }
                    }
                    difat = BitConverter.ToInt32(block, m_sectorSize - 4);
                }
                foreach (int sector in fatSectors)
                {
                    byte[] block = Sector(sector);
                    // The FAT is the FAT sectors joined in order, 4 bytes per link; with 512-byte
                    // sectors, each sector adds 128 links.
                    for (int i = 0; i < m_sectorSize / 4; i++) { m_fat.Add(BitConverter.ToInt32(block, 4 * i)); }
                }
                // The directory is the chain that starts at header offset 48, cut into 128-byte
                // entries; a trailing piece shorter than 128 bytes is dropped.
                foreach (byte[] block in Chain(BitConverter.ToInt32(header, 48)))
                {
                    for (int i = 0; i + 128 <= block.Length; i += 128) { m_entries.Add(block.Skip(i).Take(128).ToArray()); }
                }
            }

            private byte[] Sector(int sector)
            {
                // The header takes the first sector's worth of bytes, so sector n starts at (n +
                // 1) sectors: with 512-byte sectors, sector 3 lies at 2048.
                return Read(m_file, (long)(sector + 1) * m_sectorSize, m_sectorSize);
            }

            private IEnumerable<byte[]> Chain(int sector)
            {
                // FAT links are followed until one is negative or outside the table; n caps the
                // walk at m_fat.Count sectors, so a loop in the FAT ends.
                for (int n = 0; sector >= 0 && sector < m_fat.Count && n < m_fat.Count; n++)
                {
                    yield return Sector(sector);
                    sector = m_fat[sector];
                }
            }

            private byte[] Entry(string name)
            {
                // Byte 66 being zero marks an unused entry. The name length at 64 counts bytes
                // including the 2-byte terminator, hence the minus 2. Matching is exact and
                // case-sensitive, and the first match wins.
                return m_entries.FirstOrDefault(e => e[66] != 0 && Encoding.Unicode.GetString(e, 0, Math.Max(0, BitConverter.ToUInt16(e, 64) - 2)) == name);
            }

            public bool Has(string name)
            {
                return Entry(name) != null;
            }

            /// <summary>
            /// The first bytes of a stream kept in regular sectors (the mini stream, for streams
            /// under 4 KB, is read through the root entry's chain).
            /// </summary>
            public byte[] ReadStream(string name, int maxLength)
            {
                byte[] entry = Entry(name);
                if (entry == null) { return null; }
                // The start sector is at offset 116 and the size at 120; the result is capped at
                // maxLength.
                int start = BitConverter.ToInt32(entry, 116);
                int size = (int)Math.Min(BitConverter.ToUInt32(entry, 120), maxLength);
                IEnumerable<byte[]> data;
                // The uncapped size chooses the storage, so a 30000-byte WordDocument read with
                // maxLength 12 still follows the regular chain.
                if (BitConverter.ToUInt32(entry, 120) < 4096)
                {
                    byte[] header = Read(m_file, 0, 512);
                    // The mini FAT is the chain that starts at header offset 60, read as one flat
                    // list of 4-byte links.
                    List<int> miniFat = Chain(BitConverter.ToInt32(header, 60)).SelectMany(b => Enumerable.Range(0, b.Length / 4).Select(i => BitConverter.ToInt32(b, 4 * i))).ToList();
                    byte[] mini = Chain(BitConverter.ToInt32(m_entries[0], 116)).SelectMany(b => b).ToArray();
                    List<byte[]> blocks = new List<byte[]>();
                    for (int n = 0; start >= 0 && start < miniFat.Count && n < miniFat.Count; n++)
                    {
                        // Mini sector n is the 64 bytes at n*64 in the mini stream; like Chain,
                        // the walk is capped at the length of the mini FAT.
                        blocks.Add(mini.Skip(start * 64).Take(64).ToArray());
                        start = miniFat[start];
                    }
                    data = blocks;
                }
                else
                {
                    data = Chain(start);
                }
                // The blocks are joined and cut to the stream's size, so the padding of the last
                // sector is dropped.
                return data.SelectMany(b => b).Take(size).ToArray();
            }
        }
    }
}
