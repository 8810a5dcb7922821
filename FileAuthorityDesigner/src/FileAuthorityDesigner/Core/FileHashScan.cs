/*
 * Walks a folder tree on the calling thread and hands each file to a bounded queue that up to four
 * hashing threads drain; in quick mode, a file whose size and modified time match the earlier
 * result reuses that result's hash instead. Items is shared by the walker, the workers and
 * readers, so every access locks it, and each item's completion is published through the volatile
 * IsDone. After Scan returns, Finish records the root and rebuilds Deleted from the earlier
 * result. StateOf then classifies every item for the counts, the summary text and the workbook.
 * ReadPrevious parses a workbook or tab-separated file in the same layout back into a Previous.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;

using FileAuthorityDesigner;
using FileAuthorityDesigner.PasswordCheck;
using FileAuthorityDesigner.Xlsx;

namespace FileAuthorityDesigner.Core
{
	///----------------------------------------------------------------
	/// <summary>
	/// ハッシュ スキャン機能
	/// </summary>
	///----------------------------------------------------------------
	internal sealed class FileHashScan
	{
		/// <summary>
		/// 結果シートの見出し行
		/// </summary>
		public const int SAVE_HEADER_ROW = 4;

		/// <summary>
		/// 日時セルの表示形式
		/// </summary>
		private const string DATE_FORMAT = "yyyy/mm/dd hh:mm:ss";

		/// <summary>
		/// 読み込み用のバッファサイズ
		/// スレッドごとにひとつ用意する
		/// </summary>
		private const int    BUFFER_SIZE = 1024 * 1024;

		/// <summary>
		/// ハッシュを計算するスレッドの数
		/// </summary>
		private const int    WORKERS = 4;

		/// <summary>
		/// オンライン専用ファイルの属性 (OFFLINE / RECALL_ON_OPEN / RECALL_ON_DATA_ACCESS)
		/// </summary>
		private const FileAttributes ATTR_ONLINE_ONLY = (FileAttributes)0x441000;

		/// <summary>
		/// One file row: size, Modified truncated to seconds, the upper-case hex hash or null when
		/// none was computed, and the error text when its attributes or content could not be read.
		/// </summary>
		public sealed class Item
		{
			public string    Path;

			public long      Size;

			public DateTime  Modified;

			public string    Hash;

			public string    Error;

			public bool      IsOnline;

			public bool      IsDeleted;

			/// <summary>
			/// Set only after Hash and Error are written, so a reader that sees true can classify
			/// the item; volatile because workers set it while other threads read it.
			/// </summary>
			public volatile bool IsDone;

			public State     State;
		}

		/// <summary>
		/// An earlier result keyed by full path, ignoring case; AddPrevious only adds rows that
		/// have a path, size, date and 64-character hash.
		/// </summary>
		public sealed class Previous
		{
			public string    Folder;

			public DateTime? CheckedAt;

			public readonly  Dictionary<string, Item> Files = new Dictionary<string, Item>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 比較結果の区分
		/// </summary>
		public enum State
		{
			/// <summary>
			/// Not finished yet, or finished with no earlier result to compare against.
			/// </summary>
			None,
			Same,
			Changed,
			/// <summary>
			/// Hash differs although size and modified time both match the earlier row.
			/// </summary>
			ContentOnly,
			Added,
			Deleted,
			Unreadable,
			/// <summary>
			/// Has one of the cloud-only attributes; such files are never opened or hashed.
			/// </summary>
			Online,
		}

		/// <summary>
		/// 今回の結果 (Items は lock してから触る)
		/// </summary>
		public readonly  List<Item> Items = new List<Item>();

		/// <summary>
		/// Earlier rows under the current folder whose path is no longer present; rebuilt by
		/// ComputeDeleted and read without a lock.
		/// </summary>
		public readonly  List<Item> Deleted = new List<Item>();

		public Previous  PreviousResult;

		public string    PreviousFile;

		/// <summary>
		/// The walker checks it between files and workers check it between reads; it also stops
		/// ComputeDeleted from reporting files that a partial walk never reached.
		/// </summary>
		public volatile  bool IsCancel;

		public string Folder;

		/// <summary>
		/// 実行日時
		/// </summary>
		public DateTime  CheckedAt;

		public long   ElapsedMs;

		/// <summary>
		/// Counts finished items, whether hashed, reused, unreadable or cloud-only; several threads
		/// increment it with Interlocked.
		/// </summary>
		private int    m_nFiles;

		private int    m_nDirError;

		/// <summary>
		/// Only bytes actually read for hashing; reused hashes add nothing, so in quick mode it can
		/// be far below the tree's total size.
		/// </summary>
		private long   m_lBytes;

		public int    FileCount
		{
			get { return m_nFiles; }
		}

		public int    DirErrorCount
		{
			get { return m_nDirError; }
		}

		public long   Bytes
		{
			get { return Interlocked.Read(ref m_lBytes); }
		}

		private static string Msg(int n)
		{
			return Lib.Messages.Message(n);
		}

		/// <summary>
		/// 新しくチェックを始める前に前回の結果を消す
		/// 古い差分で新しいフォルダを見るのを防ぐ
		/// </summary>
		public void Reset()
		{
			lock (Items)
			{
				Items.Clear();
			}
			Deleted.Clear();
			m_nFiles = m_nDirError = 0;
			m_lBytes = 0;
			Folder = null;
			IsCancel = false;
		}

		public void SetPrevious(Previous previous, string strFile)
		{
			PreviousResult = previous;
			PreviousFile = strFile;
			// Deleted stays empty here until Finish has set Folder, because ComputeDeleted returns
			// early while Folder is null.
			ComputeDeleted();
		}

		/// <summary>
		/// スキャン終了時の情報
		/// (ワーカースレッドでファイルハッシュ計算が終わった後に呼ぶ)
		/// </summary>
		public void Finish(string strRoot, long lElapsedMs)
		{
			ElapsedMs = lElapsedMs;
			Folder = strRoot;
			CheckedAt = DateTime.Now;
			// Folder must be set first, because ComputeDeleted only reports earlier rows under
			// this root.
			ComputeDeleted();
		}

		/// <summary>
		/// 全フォルダーを列挙して、ファイルごとに SHA-256 を計算する
		/// </summary>
		public void Scan(string strRoot, Previous quick)
		{
			// Example: 2 processors give 2 workers, and 16 processors give 4.
			int nWorkers = Math.Max(1, Math.Min(WORKERS, Environment.ProcessorCount));
			// The capacity of 1000 makes Add block the walker when the workers fall behind, so the
			// queue never holds more than 1000 items.
			using (BlockingCollection<Item> queue = new BlockingCollection<Item>(1000))
			{
				Thread[] threads = new Thread[nWorkers];
				for (int i = 0; i < nWorkers; i++)
				{
					threads[i] = new Thread(delegate()
					{
						HashWorker(queue);
					});
					threads[i].IsBackground = true;
					threads[i].Start();
				}

				// 例外やキャンセルで抜けてもワーカーは終わらせる
				try
				{
					Walk(strRoot, quick, queue);
				}
				finally
				{
					// CompleteAdding ends each worker's consuming loop once the queue is empty;
					// without it, Join would wait forever.
					queue.CompleteAdding();
					foreach (Thread p in threads)
					{
						p.Join();
					}
				}
			}
		}

		private void HashWorker(BlockingCollection<Item> queue)
		{
			// One buffer per thread is reused for every file that thread hashes.
			byte[] buffer = new byte[BUFFER_SIZE];
			foreach (Item item in queue.GetConsumingEnumerable())
			{
				// キャンセル後は読みに行かない
				if (!IsCancel)
				{
					item.Hash = ComputeHash(item.Path, buffer, out item.Error);
				}
				// キャンセルで読み切れなかったものは完了にしない
				if (item.Hash != null || !IsCancel)
				{
					Interlocked.Increment(ref m_nFiles);
					item.IsDone = true;
				}
			}
		}

		private void Walk(string strRoot, Previous quick, BlockingCollection<Item> queue)
		{
			// An explicit stack walks the tree depth-first without recursion, so a deep tree
			// cannot overflow the call stack.
			Stack<DirectoryInfo>  stack = new Stack<DirectoryInfo>();
			stack.Push(new DirectoryInfo(strRoot));

			while (stack.Count > 0 && !IsCancel)
			{
				DirectoryInfo directory = stack.Pop();

				FileInfo[]      files;
				DirectoryInfo[] directories;
				try
				{
					files = directory.GetFiles();
					directories = directory.GetDirectories();
				}
				catch (Exception)
				{
					// The whole subtree is skipped, so its files in the earlier result will be
					// listed as Deleted.
					Interlocked.Increment(ref m_nDirError);
					continue;
				}
				// Sorting by name gives Items, and therefore the workbook rows, a stable order.
				Array.Sort<FileInfo>(files, delegate(FileInfo a, FileInfo b) { return StringComparer.OrdinalIgnoreCase.Compare(a.Name, b.Name); });

				foreach (FileInfo file in files)
				{
					if (IsCancel)
					{
						return;
					}

					Item it = new Item();
					it.Path = file.FullName;
					try
					{
						it.Size = file.Length;
						it.Modified = TruncateToSecond(file.LastWriteTime);
						it.IsOnline = ((file.Attributes & ATTR_ONLINE_ONLY) != 0);
					}
					catch (Exception ex)
					{
						// With the error set and Hash null, the item is marked done below and
						// StateOf reports it as Unreadable.
						it.Error = ex.Message;
					}

					// The item is added before queuing, so its row order follows the walk rather
					// than the order in which hashes finish.
					lock (Items)
					{
						Items.Add(it);
					}

					Item prev;
					if (it.Error == null && !it.IsOnline)
					{
						// Quick mode reuses a hash only when the earlier row has one and both size
						// and second-truncated time match exactly; a file whose content changed
						// while both stayed the same keeps its earlier hash.
						if (quick != null && quick.Files.TryGetValue(it.Path, out prev)
							&& prev.Hash != null && prev.Size == it.Size && prev.Modified == it.Modified)
						{
							// ファイル属性 (サイズと更新日時) が同じならハッシュを計算しない
							it.Hash = prev.Hash;
						}
						else
						{
							// ハッシュの計算はワーカーに任せる
							queue.Add(it);
							// The worker counts a queued item and marks it done, so this skips the
							// shared completion below.
							continue;
						}
					}

					// Reached for reused hashes, attribute errors and cloud-only files.
					Interlocked.Increment(ref m_nFiles);
					it.IsDone = true;
				}

				// スタックから取り出す順が名前の昇順になるように逆順で積む
				Array.Sort<DirectoryInfo>(directories, delegate(DirectoryInfo a, DirectoryInfo b) { return StringComparer.OrdinalIgnoreCase.Compare(b.Name, a.Name); });

				foreach (DirectoryInfo dir in directories)
				{
					// 再解析ポイントはシンボリックリンクやジャンクションなので辿らない
					try
					{
						if ((dir.Attributes & FileAttributes.ReparsePoint) != 0)
						{
							continue;
						}
					}
					catch (Exception)
					{
						// Reading the attributes failed, so the subtree is skipped and counted
						// like a directory that cannot be listed.
						Interlocked.Increment(ref m_nDirError);
						continue;
					}
					stack.Push(dir);
				}
			}
		}

		/// <summary>
		/// 開けない場合は null とエラーメッセージを返す
		/// アクセス権がないファイルは例外を出すのではなく「スキャン不能」として記録する
		/// </summary>
		private string ComputeHash(string strPath, byte[] buffer, out string strError)
		{
			strError = null;
			try
			{
				using (FileStream stream = QuietFile.OpenRead(strPath, 4096, FileOptions.SequentialScan))
				using (SHA256 sha256 = new SHA256CryptoServiceProvider())
				{
					int n;
					while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						// Returns null while strError is still null, which HashWorker uses to
						// leave the item unfinished.
						if (IsCancel)
						{
							return null;
						}
						// Hashing block by block keeps memory at one buffer however large the
						// file, and adding to m_lBytes per block moves progress during long files.
						sha256.TransformBlock(buffer, 0, n, null, 0);
						Interlocked.Add(ref m_lBytes, n);
					}
					// The empty final block closes the hash; sha256.Hash is valid only after this
					// call.
					sha256.TransformFinalBlock(buffer, 0, 0);

					return ToHex(sha256.Hash);
				}
			}
			catch (Exception ex)
			{
				strError = ex.Message;
				return null;
			}
		}

		private static string ToHex(byte[] bytes)
		{
			// Each byte becomes two upper-case digits, high nibble first, so 0x3C gives "3C" and
			// 32 hash bytes give the 64 characters that AddPrevious requires.
			const string table = "0123456789ABCDEF";
			char[]       chars = new char[bytes.Length * 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				chars[i * 2] = table[bytes[i] >> 4];
				chars[i * 2 + 1] = table[bytes[i] & 0xF];
			}
			return new string(chars);
		}

		/// <summary>
		/// 日時を秒単位に切り捨てる
		/// (秒未満の値は前回取った値と違うことがある)
		/// </summary>
		private static DateTime TruncateToSecond(DateTime d)
		{
			// Example: 10:15:42.730 becomes 10:15:42, and Kind is kept.
			return new DateTime(d.Ticks - d.Ticks % TimeSpan.TicksPerSecond, d.Kind);
		}

		/// <summary>
		/// 前回の結果と比べた状態
		/// </summary>
		public State StateOf(Item item)
		{
			// The order of checks matters: deleted, unfinished, cloud-only and unreadable are
			// settled before any comparison, so a cloud-only file is Online even when there is no
			// earlier result.
			if (item.IsDeleted)
			{
				return State.Deleted;
			}
			if (!item.IsDone)
			{
				return State.None;
			}
			if (item.IsOnline)
			{
				return State.Online;
			}
			if (item.Hash == null)
			{
				return State.Unreadable;
			}
			if (PreviousResult == null)
			{
				return State.None;
			}

			Item prev;
			// An earlier row with no hash is treated as if it were absent.
			if (!PreviousResult.Files.TryGetValue(item.Path, out prev) || prev.Hash == null)
			{
				return State.Added;
			}
			if (String.Equals(prev.Hash, item.Hash, StringComparison.OrdinalIgnoreCase))
			{
				return State.Same;
			}
			// Example: the same size and time but a different hash gives ContentOnly, while a
			// different size gives Changed.
			if (prev.Size == item.Size && prev.Modified == item.Modified)
			{
				return State.ContentOnly;
			}
			return State.Changed;
		}

		public void ComputeDeleted()
		{
			Deleted.Clear();

			// Without the IsCancel check, every file a cancelled walk never reached would be
			// listed as Deleted.
			if (PreviousResult == null || Folder == null || IsCancel)
			{
				return;
			}

			HashSet<string> current = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			lock (Items)
			{
				foreach (Item it in Items)
				{
					current.Add(it.Path);
				}
			}

			// The trailing separator stops a root such as C:\Data from matching C:\Data2\x; rows
			// outside the root are ignored, so an earlier result that covers a wider tree can
			// still be compared.
			string prefix = Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			foreach (Item it in PreviousResult.Files.Values)
			{
				if (it.Hash == null || !it.Path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || current.Contains(it.Path))
				{
					continue;
				}
				Item deleted = new Item();
				deleted.Path = it.Path;
				deleted.Size = it.Size;
				deleted.Modified = it.Modified;
				deleted.Hash = it.Hash;
				deleted.IsDeleted = true;
				Deleted.Add(deleted);
			}
			Deleted.Sort(delegate(Item a, Item b) { return StringComparer.OrdinalIgnoreCase.Compare(a.Path, b.Path); });
		}

		public int CountChanged()
		{
			int[] n = Counts();
			// This total counts content changes, additions and deletions, but not unreadable or
			// cloud-only files.
			return n[(int)State.Changed] + n[(int)State.ContentOnly] + n[(int)State.Added] + n[(int)State.Deleted];
		}

		public int CountUnreadable()
		{
			// Directories that could not be read are added to the count of unreadable files.
			return Counts()[(int)State.Unreadable] + m_nDirError;
		}

		private int[] Counts()
		{
			// The array is indexed by State value, which relies on the enum's values running from
			// 0 with no gaps.
			int[] n = new int[Enum.GetValues(typeof(State)).Length];
			lock (Items)
			{
				foreach (Item it in Items)
				{
					n[(int)StateOf(it)]++;
				}
			}
			// Deleted items are not in Items, so their count is set separately.
			n[(int)State.Deleted] = Deleted.Count;
			return n;
		}

		public string SummaryText()
		{
			// The first line is always present; the second is added after CRLF only when there is
			// an earlier result, and MakeWorkbook splits on that CRLF.
			int[] n = Counts();
			string strSize = SizeFormat.Text(Bytes);
			string strTime = (ElapsedMs / 1000.0).ToString("0.0");

			string strText = String.Format(
				Msg(10447),
				m_nFiles.ToString("#,0"), strSize, strTime,
				n[(int)State.Unreadable].ToString("#,0"), n[(int)State.Online].ToString("#,0"));
			if (m_nDirError > 0)
			{
				strText += String.Format(Msg(10425), m_nDirError.ToString("#,0"));
			}
			if (IsCancel)
			{
				strText += Msg(10426);
			}

			// 前回の結果との比較
			if (PreviousResult != null)
			{
				strText += "\r\n" + String.Format(
					Msg(10446),
					Path.GetFileName(PreviousFile),
					PreviousResult.CheckedAt.HasValue ? PreviousResult.CheckedAt.Value.ToString("yyyy/MM/dd HH:mm") : "-",
					n[(int)State.Changed].ToString("#,0"), n[(int)State.ContentOnly].ToString("#,0"),
					n[(int)State.Added].ToString("#,0"), n[(int)State.Deleted].ToString("#,0"),
					n[(int)State.Same].ToString("#,0"));
			}

			return strText;
		}

		public string ProgressText()
		{
			return String.Format(Msg(10445), m_nFiles.ToString("#,0"), SizeFormat.Text(Bytes));
		}

		public static string StateText(State state)
		{
			switch (state)
			{
			  case State.Same:        return Msg(10436);
			  case State.Changed:     return Msg(10437);
			  case State.ContentOnly: return Msg(10438);
			  case State.Added:       return Msg(10439);
			  case State.Deleted:     return Msg(10440);
			  case State.Online:      return Msg(10441);
			  case State.Unreadable:  return Msg(10417);
			}
			return "";
		}

		/// <summary>
		/// 状態セルの文字列
		/// 読めなかったファイルはエラー内容も付ける
		/// </summary>
		public static string StateCellText(Item item, State state)
		{
			if (state == State.Unreadable && item.Error != null)
			{
				return StateText(state) + ": " + item.Error;
			}
			return StateText(state);
		}

		/// <summary>
		/// 結果のワークブックを作る
		/// 再チェックのベースファイルにも使える（見出しは SAVE_HEADER_ROW 行目）
		/// </summary>
		public XWorkbook MakeWorkbook()
		{
			XWorkbook workbook = XWorkbook.New();
			XSheet    sheet = workbook.Sheets[0];
			sheet.Name = "FileHash";

			// Rows 0 and 1 hold the title, folder and run time; ReadPrevious reads the folder and
			// time back from row 1.
			sheet.Cells[0, 0].Value = Msg(10430);
			sheet.Cells[0, 0].Font.Bold = true;
			sheet.Cells[1, 0].Value = Folder;
			sheet.Cells[1, 1].Value = CheckedAt;
			sheet.Cells[1, 1].NumberFormat = DATE_FORMAT;

			// サマリは 3 行目から
			string[]  summary = SummaryText().Split(new string[] { "\r\n" }, StringSplitOptions.None);
			// The summary fills rows 2 and 3, just above the header at SAVE_HEADER_ROW.
			sheet.Cells[2, 0].Value = summary[0];
			if (summary.Length > 1)
			{
				sheet.Cells[3, 0].Value = summary[1];
			}

			// 見出し行
			string[] headers = new string[] { Msg(10395), Msg(10444), Msg(10396), Msg(10413), "SHA-256" };
			for (int i = 0; i < headers.Length; i++)
			{
				XRange cell = sheet.Cells[SAVE_HEADER_ROW, i];
				cell.Value = headers[i];
				cell.Font.Bold = true;
				cell.Font.Color = Color.White;
				cell.Interior.Color = OutputColors.Header;
			}

			// Data starts right below SAVE_HEADER_ROW, at the same row 5 where ReadPrevious starts
			// reading.
			int nRow = 5;

			List<Item> all = new List<Item>();
			lock (Items)
			{
				all.AddRange(Items);
			}
			// Deleted rows follow the current ones and carry only the path, the state and the
			// earlier hash.
			all.AddRange(Deleted);

			foreach (Item it in all)
			{
				State state = StateOf(it);
				sheet.Cells[nRow, 0].Value = it.Path;
				sheet.Cells[nRow, 1].Value = StateCellText(it, state);
				if (!it.IsDeleted)
				{
					sheet.Cells[nRow, 2].Value = (double)it.Size;
					// MinValue means the attributes could not be read, so the date cell is left
					// empty.
					if (it.Modified != DateTime.MinValue)
					{
						sheet.Cells[nRow, 3].Value = it.Modified;
						sheet.Cells[nRow, 3].NumberFormat = DATE_FORMAT;
					}
				}
				if (it.Hash != null)
				{
					sheet.Cells[nRow, 4].Value = it.Hash;
				}
				nRow++;
			}

			sheet.Cells[0, 0].ColumnWidth = 80;
			sheet.Cells[0, 1].ColumnWidth = 24;
			sheet.Cells[0, 2].ColumnWidth = 16;
			sheet.Cells[0, 3].ColumnWidth = 20;
			sheet.Cells[0, 4].ColumnWidth = 70;
			// Math.Max keeps each range at least one row deep even when there are no items.
			sheet.Cells[5, 2, Math.Max(nRow - 1, 5), 2].NumberFormat = "#,##0";
			sheet.Cells[4, 0, Math.Max(nRow - 1, 5), 4].AutoFilter();

			sheet.WindowInfo.SplitRows = 5;
			sheet.WindowInfo.FreezePanes = true;

			return workbook;
		}

		/// <summary>
		/// 再チェックのベースファイルとして読み込む前回の結果（Excel / タブ区切り）
		/// </summary>
		public static Previous ReadPrevious(string strFile)
		{
			Previous previous = new Previous();

			if (String.Equals(Path.GetExtension(strFile), ".xlsx", StringComparison.OrdinalIgnoreCase))
			{
				XSheet sheet = XlsxReader.Read(strFile).Sheets[0];
				previous.Folder = sheet.Cells[1, 0].Value as string;
				previous.CheckedAt = ToDate(sheet.Cells[1, 1].Value);

				// Rows with a missing path, size, date or hash are dropped by AddPrevious.
				for (int row = 5; row < sheet.RowCount; row++)
				{
					AddPrevious(previous, sheet.Cells[row, 0].Value as string, sheet.Cells[row, 2].Value, ToDate(sheet.Cells[row, 3].Value), sheet.Cells[row, 4].Value as string);
				}
			}
			else
			{
				string[] lines = File.ReadAllLines(strFile);
				if (lines.Length > 1)
				{
					string[] meta = lines[1].Split('\t');
					previous.Folder = meta[0].Trim('"');
					if (meta.Length > 1)
					{
						previous.CheckedAt = ParseDate(meta[1]);
					}
				}

				for (int row = 5; row < lines.Length; row++)
				{
					string[] cells = lines[row].Split('\t');
					// Lines with fewer than five columns are skipped.
					if (cells.Length > 4)
					{
						AddPrevious(previous, cells[0].Trim('"'), cells[2].Trim('"').Replace(",", ""), ParseDate(cells[3]), cells[4].Trim('"'));
					}
				}
			}

			// A file with no usable rows is rejected; an empty earlier result would otherwise make
			// every file Added.
			if (previous.Files.Count == 0)
			{
				throw new InvalidDataException(strFile);
			}

			return previous;
		}

		private static void AddPrevious(Previous previous, string strPath, object size, DateTime? modified, string strHash)
		{
			long l;
			// Size may arrive as a number cell or as text; only the hash's length is checked, not
			// its characters.
			if (String.IsNullOrEmpty(strPath) || !modified.HasValue || String.IsNullOrEmpty(strHash) || strHash.Length != 64
				|| size == null || !Int64.TryParse(Convert.ToString(size, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out l))
			{
				return;
			}

			Item item = new Item();
			item.Path = strPath;
			item.Size = l;
			item.Modified = TruncateToSecond(modified.Value);
			// Upper-cased to match ToHex output, although StateOf also compares hashes ignoring
			// case.
			item.Hash = strHash.ToUpperInvariant();
			// A duplicate path overwrites the row read before it.
			previous.Files[strPath] = item;
		}

		/// <summary>
		/// Excel ファイルから読むと日時セルは DateTime、数値、文字列のいずれかで来る
		/// 数値は誤差を丸めてから秒単位に切り捨てる
		/// </summary>
		private static DateTime? ToDate(object value)
		{
			if (value is DateTime)
			{
				return (DateTime)value;
			}
			if (value is double)
			{
				// OLE dates are fractions of a day, so a stored 12:00:05 can read back as
				// 12:00:04.9999; adding 500 ms before truncating gives 12:00:05 again.
				return TruncateToSecond(DateTime.FromOADate((double)value).AddMilliseconds(500));
			}
			string str = value as string;
			return (str == null ? null : ParseDate(str));
		}

		private static DateTime? ParseDate(string str)
		{
			str = str.Trim('"');
			DateTime date;
			// Tries the same pattern as DATE_FORMAT first, then falls back to a general invariant
			// parse.
			if (DateTime.TryParseExact(str, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				return date;
			}
			if (DateTime.TryParse(str, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				return date;
			}
			return null;
		}

		/// <summary>
		/// コマンドラインからの実行
		/// 戻り値は変更があったファイルの数
		/// started は Scan の前に 1 度だけ呼ぶ
		/// </summary>
		public static int RunCommand(string strFolder, string strPreviousFile, bool IsQuick, string strOutput, Action<FileHashScan> started, out string strSummary, out int nUnreadable)
		{
			FileHashScan scan = new FileHashScan();
			if (started != null)
			{
				// The caller receives the instance before any work starts, for example to read
				// progress or set IsCancel.
				started(scan);
			}

			if (strPreviousFile != null)
			{
				scan.SetPrevious(ReadPrevious(strPreviousFile), strPreviousFile);
			}
			// A full path is used so that Item paths and the Deleted prefix match earlier rows,
			// which are stored as full paths.
			strFolder = Path.GetFullPath(strFolder);

			Stopwatch stopwatch = Stopwatch.StartNew();
			// Quick mode has an effect only when an earlier file was given; otherwise
			// PreviousResult is null and every file is hashed.
			scan.Scan(strFolder, (IsQuick ? scan.PreviousResult : null));
			scan.Finish(strFolder, stopwatch.ElapsedMilliseconds);

			OutputWorkbookFile.Write(scan.MakeWorkbook(), strOutput);

			strSummary = scan.SummaryText();
			int nChanged = scan.CountChanged();
			nUnreadable = scan.CountUnreadable();

			FADLog.Info("FileHash(command): files=" + scan.FileCount + " bytes=" + scan.Bytes + " " + scan.ElapsedMs + "ms changed=" + nChanged + " unreadable=" + nUnreadable + (IsQuick ? " quick" : ""));
			return nChanged;
		}
	}
}
