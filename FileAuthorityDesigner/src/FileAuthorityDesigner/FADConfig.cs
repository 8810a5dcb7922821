/*
 * Holds one process-wide configuration value; NeoMax mode is on only when its OPTION string equals
 * "NEOMAX" exactly.
 */
namespace FileAuthorityDesigner
{
    public static class FADConfig
	{
		private static FADConVal _fadcnfval;
		public static FADConVal	fadConval { get {return _fadcnfval;} set { _fadcnfval = value;}}
		
		public static bool IsNeoMax { get{ if( fadConval.OPTION == "NEOMAX" ) return true; else return false; } }

	}
}
