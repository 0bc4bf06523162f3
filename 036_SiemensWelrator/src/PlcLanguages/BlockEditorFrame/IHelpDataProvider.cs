/*
 * Returns help topic references by key; the second overload also takes a two-dimensional string
 * array of extra arguments.
 */
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides Topic data for help
    /// </summary>
    public interface IHelpDataProvider
    {
        ExtendedHelpTopicReference GetHelpTopicReference(string key);
        ExtendedHelpTopicReference GetHelpTopicReference(string key, string[,] additionalArguments);
    }
}
