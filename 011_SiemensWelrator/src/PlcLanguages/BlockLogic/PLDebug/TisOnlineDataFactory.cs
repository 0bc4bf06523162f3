/*
 * A factory that builds TisOnlineData business logic for online controller target objects. It
 * builds the object only when the target's version info reports the PLC as supported.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Toolbox;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// This class provides a BusinessLogicDlc for TIS data
    /// </summary>
    public sealed class TisOnlineDataFactory : BusinessLogicDlc
    {


        protected override IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            TisOnlineData retVal = null;
            // Any other core object type throws rather than returning null.
            if (coreObject.GetObjectType().IsTypeOf(OnlineControllerTargetData.FullName))
            {
                // A missing target info gives null version info, so no object is built.
                VelvoTroVersionInfo vi = IecplUtilities.GetTargetInfo(coreObject)?.VersionInfo;
                if (vi != null && vi.IsPlcSupported)
                {
                    retVal = new TisOnlineData(coreObject);
                }
            }
            else
            {
                throw new NotSupportedException("The core object type is not supported by Tis!");
            }
            // The result is null when the target has no version info or the PLC is not supported.
            return retVal;
        }

    }
}
