/*
 * Builds browsable entities for structure monitoring. Create builds one entity from a selection.
 * CreateChildrenCollection builds the children of a member container under a parent, using a debug
 * support factory for online values.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Factory for creating browsable entities based on the selection.
    /// </summary>
    internal interface IBrowsableFactory
    {
        IBrowsable Create(ISelectionInfo selectionInfo);
        IBrowsableCollection CreateChildrenCollection(IMemberContainer member, IBrowsable parent, IAdapterDebugSupportFactory debugFactory);
    }
}
