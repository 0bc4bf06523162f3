using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Adapter for the namespace of a PLC data type: the blocks' namespace adapter (validation against the name
    /// constraints and the semantic tree, read-only state) for the data type, under the data type's property name.
    /// </summary>
    internal sealed class PropertyAdapterPLCDataTypeNamespace : PropertyAdapterNamespace, IPropertyAdapter
    {
        public PropertyAdapterPLCDataTypeNamespace(IUserDataType userDataType, INameConstraintFactory nameConstraintFactory, ISemanticTreeFactory semanticTreeFactory, ISplSwTarget splSwTarget, IDynamicReadOnlyState dynamicReadOnlyState)
            : base(new IecplObjectProvider(userDataType), nameConstraintFactory, semanticTreeFactory, splSwTarget, dynamicReadOnlyState)
        {
        }

        public new string PropertyName => "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace";
    }
}
