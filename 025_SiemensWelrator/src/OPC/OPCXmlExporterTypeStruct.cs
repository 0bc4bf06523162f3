using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Common.Toolbox;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Exports a struct or an array type. For arrays, the children chosen depend on whether the
    /// array or its first element is a complex type.
    /// </summary>
    internal class OpcXmlExporterTypeStruct : AbstractOpcXmlExporterStructuredTypeBase
    {
        public OpcXmlExporterTypeStruct(IStructureItem si, ExportContext context)
            : base(si, context)
        {
            // These DataTypes get initialized so the correct name lookup for their variables works.
            // Technically these values overwrite themselves when Getting the Children, but this works for now.
            InitializeDataTypeAndVariableTypeNode(OpcUaStructureItemExtension.GetDataTypeNameForStructureType(StructureItem));
        }

        protected override bool CanAddDefinitions()
        {
            // Arrays always get definitions, even when the base class would not add them.
            return StructureItem.DataType.IsArray || base.CanAddDefinitions();
        }

        protected override IReadOnlyList<IStructureItem> GetChildrenToBeExported()
        {
            if (StructureItem.DataType.IsArray == false)
            {
                return base.GetChildrenToBeExported();
            }

            // The identity service is loaded again on every call, not taken from the shared
            // registry.
            var coreObject = StructureItem.Root.GetService(typeof(Siemens.Automation.ObjectFrame.ICoreObject)) as Siemens.Automation.ObjectFrame.ICoreObject;
            var tmpDataTypeService = coreObject.GetWorkingContext().DlcManager
                .Load("Siemens.Welrator.OpcUa.BusinessLogic.Services.OpcUaDataTypeIdentityServiceProvider") as
                OpcUa.Itf.Interfaces.Services.IOpcUaDataTypeIdentityServiceProvider;
            var tmpService = tmpDataTypeService?.GetDataTypeService();

            if (tmpService != null && tmpService.IsPotentialComplexType(StructureItem, false))
            {
                // For a complex array, the element's children are exported in place of the array
                // entries. The array must have at least one child, or First throws.
                return StructureItem.Children.First().Children;
            }

            // If the service failed to load, tmpService is null here and the element's children are exported.
            if (tmpService != null && tmpService.IsPotentialComplexType(StructureItem.Children.First(), false))
            {
                return StructureItem.Children;
            }
            else
            {
                // Subset definitions for arrays need to still define actual child definitions
                // => exclude actual array
                return StructureItem.Children.First().Children;
            }
        }
    }
}
