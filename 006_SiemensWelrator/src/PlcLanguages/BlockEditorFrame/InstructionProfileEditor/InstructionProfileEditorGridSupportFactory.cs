using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Creates the supports of the instruction profile editor's grid: the instruction elements below the root
    /// browsable as a hierarchy, with the editor's columns.
    /// </summary>
    internal class InstructionProfileEditorGridSupportFactory : StandardSupportCreatorProvider
    {
        public InstructionProfileEditorGridSupportFactory(IGenericBrowser genericBrowser, IBrowsable rootBrowsable)
            : base(genericBrowser, rootBrowsable, ViewDataStructure.Hierarchical)
        {
        }

        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            var browsableProvider = new StandardBrowsableProvider(GenericBrowser, BrowsableCollectionBehavior.None);
            return new StandardBrowsingSupport(RootObjectsParent, browsableProvider, ViewDataStructure);
        }

        protected override IColumnSupport OnCreateColumnSupport()
        {
            return new InstructionProfileEditorColumnSupport(RootObjectsParent, GenericBrowser);
        }
    }
}
