/*
 * Categories of outcome recorded when changes are applied.
 */
namespace FileAuthorityDesigner.ExcelApply
{
    enum ApplyKind
    {
        Add,
        Change,
        Remove,
        Error,
        Inheritance,
    }
}
