/*
 * Adds an overridable UpdateState hook, empty by default, to the default find/replace data
 * container.
 */
using Siemens.Automation.FrameApplication.FindReplace;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace
{
    public class FindReplaceConnectorBase : FindReplaceDataContainerDefault
    {
        public virtual void UpdateState()
        { }
    }
}
