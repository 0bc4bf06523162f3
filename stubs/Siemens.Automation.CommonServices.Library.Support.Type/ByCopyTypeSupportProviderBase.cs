// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type class ByCopyTypeSupportProviderBase, as the PLC languages name it:
// the base of a library type's support provider; a support it doesn't override it doesn't offer (null).
namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public class ByCopyTypeSupportProviderBase
    {
        public ByCopyTypeSupportProviderBase(ITypeObject typeObject)
        {
            TypeObject = typeObject;
        }

        public ITypeObject TypeObject { get; }

        public virtual ITypeCreator GetTypeCreator() => null;

        public virtual IVersionCreator GetVersionCreator() => null;

        public virtual IDuplicateTypeSupport GetDuplicateTypeSupport() => null;

        public virtual ICreateVersionFromDocumentSupport GetCreateVersionFromDocumentSupport() => null;

        public virtual IExportAsDocumentSupport GetExportAsDocumentSupport() => null;
    }
}
