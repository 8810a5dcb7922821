namespace FileAuthorityDesigner
{
    /// <summary>
    /// How XlsxHeaderCopy places a sheet copied from a template: in a new workbook that replaces
    /// the shown one, or added to the shown workbook.
    /// </summary>
    public enum ProcType_SpreadGearHeaderCopy
    {
        WorkbooksClose_AddNewSheetToAddNewWorkbook,
        Virtual_400_Base122_OtherProc,
        /// <summary>The same as Virtual_400_Base122_OtherProc: the sheet is added to the shown workbook.</summary>
        AddSheetToActiveWorkbook = Virtual_400_Base122_OtherProc,
    }
}
