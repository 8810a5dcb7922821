/*
 * Converts drive and UNC paths to and from the extended-length \\?\ form that Windows file APIs
 * accept.
 */
namespace FileAuthorityDesigner.Lib
{
    /// <summary>
    /// 頭拡張パス
    /// </summary>
	internal static class LongPath
	{
		#region LongPath
		private const string UNC_PREFIX		= "\\\\";
		private const string LONG_PREFIX	= @"\\?\";
		private const string LONG_UNC_PREFIX = @"\\?\UNC\";
		//Prefix(接頭辞)を外す
		public static string RemovePrefix(string fullPath)
		{
			if (fullPath == "") { return (fullPath); }

			// The UNC form is checked first because it also begins with \\?\, e.g.
			// \\?\UNC\srv\share\a becomes \\srv\share\a.
			if (fullPath.StartsWith(LONG_UNC_PREFIX)) { return (UNC_PREFIX + fullPath.Remove(0, LONG_UNC_PREFIX.Length)); }
			if (fullPath.StartsWith(LONG_PREFIX)) { return (fullPath.Remove(0, LONG_PREFIX.Length)); }
			return (fullPath);
		}
		//Prefix(接頭辞)を付ける
		public static string AddPrefix(string fullPath)
		{
			if (fullPath == "") { return (fullPath); }

			if (fullPath.StartsWith(LONG_UNC_PREFIX)) { return (fullPath); }
			if (fullPath.StartsWith(LONG_PREFIX)) { return (fullPath); }
			// A plain UNC path keeps its server part, e.g. \\srv\share becomes \\?\UNC\srv\share,
			// while C:\a becomes \\?\C:\a.
			if (fullPath.StartsWith(UNC_PREFIX)) { return (LONG_UNC_PREFIX + fullPath.Remove(0, UNC_PREFIX.Length)); }
			return (LONG_PREFIX + fullPath);
		}
		/// <summary>
		/// 末尾を補正し、接頭辞を付けたパスを取得
		/// </summary>
		/// <param name="isDirectory">ディレクトリ追加フラグ。ディレクトリなら最後の文字が"\"でない時だけ付加する。
		/// 　　　　　　　　　　ファイルなら最後の文字が"　"（全角スペース）なら"."を追加する</param>
		public static string GetFullPathFix(string fullPath, bool isDirectory)
		{
			// Off Windows paths have no \\?\ form and no \ separator: they stay as they are.
			if (System.IO.Path.DirectorySeparatorChar != '\\') { return (fullPath); }
			// Reads the last character, so the path must not be empty.
			string LastMojiStr = fullPath.Substring(fullPath.Length - 1);
			if (isDirectory)
			{
				//ディレクトリなら最後の文字が"\"でない時だけ付加する。
				if (LastMojiStr != @"\") { fullPath += @"\"; }
			}
			else
			{
				//ファイルなら最後の文字が"　"（全角スペース）なら"."を追加する
				if (LastMojiStr == "　") { fullPath += "."; }
			}

			return (AddPrefix(fullPath));
		}
		#endregion

	}
}
