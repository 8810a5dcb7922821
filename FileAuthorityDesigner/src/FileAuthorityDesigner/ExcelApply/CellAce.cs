/*
 * Describes one access-control entry; Key joins allow or deny, the rights as eight hex digits,
 * ApplyOnto, and a trailing N when IsNoPI is set.
 */
namespace FileAuthorityDesigner.ExcelApply
{
	/// <summary>
	/// 1 セルが指す 1 エントリ分の ACE の記述
	/// </summary>
	internal sealed class CellAce
	{
		public bool IsInherited;

		public bool IsDeny;

		public uint Rights;

		public uint RawRights;

		public bool IsNoPI;

		public int ApplyOnto = -1;

		/// <summary>
		/// 比べるためのキー
		/// </summary>
		public string Key
		{
			get { return (IsDeny ? "-" : "+") + Rights.ToString("X8") + "/" + ApplyOnto.ToString() + (IsNoPI ? "N" : ""); }
		}
	}
}
