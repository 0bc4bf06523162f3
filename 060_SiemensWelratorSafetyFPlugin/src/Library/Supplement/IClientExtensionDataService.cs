namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
    public interface IClientExtensionDataService
    {
        /// <summary>The further DLCs whose client extension data a code block carries (both library client hooks answer it).</summary>
        System.Collections.Generic.IEnumerable<string> GetAdditionalClientExtensionDataDlcs(Siemens.Automation.ObjectFrame.ICoreObject codeBlock);
    }
}
