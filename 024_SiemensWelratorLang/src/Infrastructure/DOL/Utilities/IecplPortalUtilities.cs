using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.Utilities
{
    /// <summary>
    /// Contains methods for the integration of blocklogic in the IxsaLor.
    /// </summary>
    static internal class IecplPortalUtilities
    {
        #region Public methods

        /// <summary>
        /// Checks if Blocklogic installation for targetObject is repair relevant, that is if
        /// a. no program block folder is available
        /// b. the target PLC is supported by at least one Blocklogic release
        /// </summary>
        /// <param name="targetObject"></param>
        /// <returns></returns>
        public static bool IsIecplRepairRelevantPlc(ICoreObject targetObject)
        {
            //target object must be a PLC
            //targets of type OnlineControllerTargetData ignored
            if (
                targetObject.IsTypeOf(
                    OnlineControllerTargetData.FullName)
                )
                return false;


            //target object must be activated for Blocklogic, that means VersionInfo must not forbid calling of BL services
            if (VersionInfo.IsIECPLDisabledForTarget(targetObject))
                return false;
            
            // Only controllers without a program blocks folder are candidates; an existing folder
            // means the setup is already in place.
            if (targetObject.GetProgramBlocksFolder(false) == null)
            {

                // A missing version info makes the controller not repair relevant, so the method
                // falls through to false.
                VelvoTroVersionInfo versionInfoOfPlc = targetObject.GetTargetInfo().VersionInfo;
                if (versionInfoOfPlc != null)
                {
                    if (versionInfoOfPlc.IsPlcSupported)
                        return true;
                }
            }
            
            // Reached when the folder exists, the version info is missing or the controller is not
            // supported.
            return false;
        }

        /// <summary>
        /// Re-initializes the installation of Blocklogic to the sw target provider.
        /// </summary>
        /// <param name="feedbackContext"> The context the notifications are logged to.
        /// If not specified, NO notifications are posted at all. </param>
        /// <param name="targetCollection">the targets to initialize</param>
        public static void RepairIecplInstallation(IFeedbackContext feedbackContext,
            IEnumerable<ICoreObject> targetCollection)
        {
            // An empty collection logs nothing and initializes nothing.
            foreach (ICoreObject targetObject in targetCollection)
            {
                // A null context suppresses the notice, but the target is still initialized below.
                if (feedbackContext != null)
                {
                    // The notice names the controller; DiscardSimilarMessages keeps repeats from
                    // piling up when many controllers are repaired at once.
                    IFeedback message =
                        new FeedbackBuilder()
                            .SetTitle(new MultiLanguageString("BL_INITIALIZED_WITHOUT_STEP7_Title",
                                "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic"))
                            .SetServiceId("FeedbackBlocklogic")
                            .SetMessageId("BL_INITIALIZED_WITHOUT_STEP7")
                            .SetArguments(new object[] {targetObject.GetName()})
                            .SetDisplayStrategy(DisplayStrategy.DiscardSimilarMessages |
                                                DisplayStrategy.DisplayFeedbackWindowNonModal |
                                                DisplayStrategy.DisplayMessageBoxModal)
                            .Build();

                    // The notice is logged before initialization, so it is posted even if
                    // initialization then throws.
                    message.Log(feedbackContext);
                }

                //init BL target
                {
                    IWorkingContext workingContext = targetObject.GetWorkingContext();
                    var domainEntityIdFactory = workingContext.DlcResolver.Get<IDomainEntityIdFactory>();
                    // The entity id is built from the provider name and the target's id bytes, so
                    // each controller maps to its own software target.
                    DomainEntityId entityId =
                        domainEntityIdFactory.Create(workingContext, "Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider",
                            targetObject.Id.ToByteArray());
                    // The cast throws if the loaded object does not implement
                    // ISwTargetNotificationHandler.
                    var swTargetNotificationHandler = (ISwTargetNotificationHandler)
                        workingContext.DlcManager.Load("Siemens.Welrator.Lang.SwTarget.Core.DOL.SwTargetNotificationHandler", true);
                    swTargetNotificationHandler.ExecuteInitializeIncompleteTarget(entityId);
                }
            }
        }

        /// <summary>
        /// Checks whether the make model of the block must be reset or not. Block must be reset
        /// if the make model is stored in expando
        /// </summary>
        public static bool IsTargetWithMakeModelToReset(ICoreObject targetObject)
        {
            // Null when the controller has no target info, program info or expando data; the
            // method then returns false.
            IGenericAttributeSet infoAttributeSet = GetProgramInfoAttributeSet(targetObject);
            CoreBlob objCoreBlob = infoAttributeSet?.GetAttribute(s_ExpandoProgramInformationAttributeMakeModel, (CoreBlob) null);

            return objCoreBlob != null;
        }

        /// <summary>
        /// Inverse of VersionInfo.IsIECPLDisabledForTarget; it applies no folder or support check.
        /// </summary>
        public static bool IsIepcIECPLEnabledForTarget(ICoreObject targetObject)
        {
            return !VersionInfo.IsIECPLDisabledForTarget(targetObject);
        }

        /// <summary>
        /// Targets without an expando attribute set are skipped silently, so clearing an already
        /// cleared target does nothing.
        /// </summary>
        public static void DeleteStoredMakeModel(IEnumerable<ICoreObject> targetCollection)
        {
            foreach (ICoreObject targetObject in targetCollection)
            {
                IGenericAttributeSet infoAttributeSet = GetProgramInfoAttributeSet(targetObject);
                infoAttributeSet?.SetAttribute(s_ExpandoProgramInformationAttributeMakeModel, null);
            }
        }

        #endregion

        /// <summary>
        /// Every step of the chain may be null, and callers must handle a null result.
        /// </summary>
        private static IGenericAttributeSet GetProgramInfoAttributeSet(ICoreObject targetObject)
        {
            ITargetInfoContainer targetInfo = targetObject.GetTargetInfo();

            return targetInfo?.ProgramInfo?.GetIECPLExpandoData();
        }
        
        #region private members

        /// <summary>
        /// Attribute name used both to test for and to clear the stored make model; both must keep
        /// the same key.
        /// </summary>
        static readonly string s_ExpandoProgramInformationAttributeMakeModel = @"MakeModel";

        #endregion
    }
}
