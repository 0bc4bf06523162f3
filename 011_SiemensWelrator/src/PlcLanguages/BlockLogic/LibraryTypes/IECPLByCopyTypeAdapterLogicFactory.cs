namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.CommonServices.Library;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.BusinessLogic;
    using Welrator.Lang.Common.Toolbox;

    /// <summary>
    /// Represents the initialization rule for a IECPLByCopyTypeAdapterLogic
    /// </summary>
    public class IECPLByCopyTypeAdapterLogicFactory : AbstractDlc, IBusinessLogicObjectFactory
    {
        /// <summary>
        /// Create IECPLByCopyTypeAdapterLogic
        /// </summary>
        /// <param name="coreObject">The Core object</param>
        /// <param name="serviceCookie">The service cookie</param>
        /// <returns>The new created object</returns>
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            // The service cookie is ignored, and every call returns a new adapter for the given
            // core object.
            return new IECPLByCopyTypeAdapterLogic(coreObject);
        }
    }
}
