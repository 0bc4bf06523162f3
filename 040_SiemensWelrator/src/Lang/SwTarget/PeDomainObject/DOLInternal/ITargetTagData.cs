/*
 * Target-specific type and address support for tags. It finds a built-in data type for a type
 * class through a data-type service, finds a data type by name, and builds an address descriptor
 * from a tag target string.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;          

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOLInternal
{
    internal interface ITargetTagData
    {
        IBLBuildInDataType FindDataType(IDataTypeService dataTypeService, Types.DOLExternal.TypeSystem.TypeClass type);

        IAddressDescriptor CreateAddressDescriptor(string tagTarget);

        IBLDataType FindDataTypeFromName(string dataTypeName);
    }
}
