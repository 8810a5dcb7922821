namespace FileAuthorityDesigner
{
    /// <summary>
    /// Settings of the program, held by FADConfig.fadConval.
    /// </summary>
    public class FADConVal
    {
        public string OPTION = "";

        // Log switches (FADLog): with no choice made, logging is on, masking and detail are off.
        public bool LogEnabled = true;
        public bool LogMask;
        public bool DEBUG;
    }
}
