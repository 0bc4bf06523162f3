using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// Gives the typed model object (the business-logic service named after the typed interface, e.g.
    /// "ITypedModelObjectPNInterface") of a core object, from the BL service factory of the facade's working context.
    /// </summary>
    public static class TypedModelObjectUtility
    {
        /// <summary>The id the BL service factory is loaded by from a working context's DLC manager.</summary>
        public const string BLServiceFactoryDlcId = "Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory";

        /// <summary>The typed model object <typeparamref name="T"/> of the core object; null when it has none.</summary>
        public static T GetTypedModelObject<T>(this ICoreObject coreObject, IHwcnBasicsFacade facade) where T : class, ITypedModelObjectBase
        {
            IBLServiceFactory factory = facade?.WorkingContext?.DlcManager.Load(BLServiceFactoryDlcId) as IBLServiceFactory;
            IConfigObject configObject = coreObject == null ? null : facade.GetConfigObject(coreObject);
            return configObject == null || factory == null ? null : factory.GetBLService<IBaseBehavior>(configObject, typeof(T).Name) as T;
        }
    }
}
