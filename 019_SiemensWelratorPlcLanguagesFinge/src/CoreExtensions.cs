/*
 * Extends core objects with a validity test that asks the environment's data store accessor
 * factory whether it holds an accessor for the object's core attributes.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.DataAccess;
    using Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.MetaModel;

    internal static class CoreExtensions
    {
        public static bool IsValid(this ICoreObject coreObject)
        {
            var coreAttributes = coreObject.GetAttributeSetAsICoreAttributes();
            return coreAttributes.Environment.DataStoreAccessorFactory.HasDataStoreAccessor(coreAttributes);
        }
    }
}
