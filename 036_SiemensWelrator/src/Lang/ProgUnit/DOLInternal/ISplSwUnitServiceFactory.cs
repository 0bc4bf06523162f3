using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>
    /// Creates and caches the SW-Unit business logic objects for core objects.
    /// </summary>
    public interface ISplSwUnitServiceFactory : DOLExternal.ISwUnitServiceProvider
    {
        /// <summary>
        /// The class constraint allows null to be returned when no service of type T exists for the
        /// object.
        /// </summary>
        T GetSplUnitService<T>(ICoreObject coreObject) where T : class, DOLExternal.ISwUnitBase;
        bool CanCreateBusinessLogic<T>(ICoreObject coreObject);

	    /// <summary>
	    /// Initialize the root editor for units and program as incomplete objects.
	    /// </summary>
	    /// <param name="controllerTarget">The "logical" target where the incomplete objects exists.</param>
	    void InitializeIncompleteObjectHandling(ICoreObject controllerTarget, bool useUncachedMddProperties = false);

        /// <summary>
        /// Notification provider that is shared by the services this factory creates.
        /// </summary>
        ISplSwUnitNotificationProvider NotificationProvider { get; }
    }


    /// <summary>
    /// Injects business logic for tests in place of the logic the factory would create.
    /// </summary>
    public interface ITestSupportUnitServiceFactory
    {
        void SetBusinessLogic<T>(ICoreObject coreObject, Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject service);
    }

}
