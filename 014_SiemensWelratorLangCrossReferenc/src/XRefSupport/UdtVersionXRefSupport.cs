using Siemens.Automation.Basics;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport
{
    /// <summary>
    /// The cross-reference support of the versions of PLC data types in libraries: the kinds of objects and the browsable types it handles, as the
    /// support factory looks them up.
    /// </summary>
    [XRefObjectTypeMapping("IecplUserDataTypeVersion", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Simatic.Lang.Model.Libraries.UserTypeDataByCopyVersionObject")]
    internal class UdtVersionXRefSupport : IXRefSupport
    {
        public UdtVersionXRefSupport(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }
    }
}
