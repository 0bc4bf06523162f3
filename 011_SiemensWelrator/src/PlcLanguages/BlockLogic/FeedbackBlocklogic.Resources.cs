using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block logic's feedback texts that callers name as members: each is the text of the resource of that id
    /// (resources are kept under this class, as the other feedback messages give it with <c>typeof</c>).
    /// </summary>
    public partial class FeedbackBlocklogic
    {
        internal static string BL_IpiExportErrorNotUpToDateDatatype => GetText(nameof(BL_IpiExportErrorNotUpToDateDatatype));

        internal static string BL_IpiExportErrorNotUpToDateDatatypeWithDbName => GetText(nameof(BL_IpiExportErrorNotUpToDateDatatypeWithDbName));

        internal static string BL_IpiExportErrorNotUpToDateBlock => GetText(nameof(BL_IpiExportErrorNotUpToDateBlock));

        internal static string BL_UPDATE_BLOCK_DELETE => GetText(nameof(BL_UPDATE_BLOCK_DELETE));

        static string GetText(string resourceId) => MultilingualTextFactory.CreateResourceBased(resourceId, typeof(FeedbackBlocklogic)).ToString();
    }
}
