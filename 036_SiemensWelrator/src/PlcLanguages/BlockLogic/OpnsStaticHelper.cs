/*
 * Gathers checks used by external application access: engineering state mode queries, language
 * name mapping, a fixed set of block attribute names, text sanity checks, a cached license check
 * and online state checks. Each mode query creates a fresh engineering state from the working
 * context and throws InvalidOperationException if none is created. Each text check runs
 * StringSanitizer with a rule set, then passes the error index to one helper. That helper chooses
 * the feedback message from which of attribute name and node are set. The online checks combine
 * the working context environment, the online service and the target's online state.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.State;
using Siemens.Automation.Openness.Mapper.Exceptions;

using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.UserInputHandling;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public static class OpnsStaticHelper
    {
        /// <summary>
        /// This feedback resource name is used by every UserException thrown in this class.
        /// </summary>
        public const string FeedbackOpennessName = "FeedbackOpenness";

        /// <summary>
        /// Returns true only when external application mode is on and migration mode is off, so
        /// migration runs count as inactive.
        /// </summary>
        public static bool IsOpennessModeActive(this IWorkingContext workingContext)
        {
            // A new state instance is created on each call, and no result is kept between calls.
            var engineeringState = StateFactory.CreateEngineeringStateInstance(workingContext, true);
            if (engineeringState == null)
                throw new InvalidOperationException("EngineeringState creation failed.");
            return engineeringState.ExternalApplicationMode && (!engineeringState.MigrationMode); //Openess active, but not for migration
        }

        /// <summary>
        /// Returns true if import or export mode is set, and ignores the external application and
        /// migration flags.
        /// </summary>
        public static bool IsOpennessExportOrImportMode(IWorkingContext workingContext)
        {
            var engineeringState = StateFactory.CreateEngineeringStateInstance(workingContext, true);
            if (engineeringState == null)
                throw new InvalidOperationException("EngineeringState creation failed.");
            return engineeringState.ImportMode || engineeringState.ExportMode;
        }

        /// <summary>
        /// Uses the same creation and null check as the queries above, but returns the state itself
        /// so a caller can read several flags from one instance.
        /// </summary>
        public static IEngineeringState GetEngineeringState(IWorkingContext workingContext)
        {
            var engineeringState = StateFactory.CreateEngineeringStateInstance(workingContext, true);
            if (engineeringState == null)
                throw new InvalidOperationException("EngineeringState creation failed.");
            return engineeringState;
        }

        /// <summary>
        /// Returns migration mode alone, whether or not external application mode is on.
        /// </summary>
        public static bool IsOpennessMigrationModeActive(IWorkingContext workingContext)
        {
            var engineeringState = StateFactory.CreateEngineeringStateInstance(workingContext, true);
            if (engineeringState == null)
                throw new InvalidOperationException("EngineeringState creation failed.");
            return engineeringState.MigrationMode;
        }
        
        /// <summary>
        /// LAD and FBD map to fixed names, and BASFBD is reported under the CFC member name, so
        /// BASFBD gives "CFC". Every other language uses its own enum member name.
        /// </summary>
        public static string GetOpnsLanguageName(ProgrammingLanguage language)
        {
            switch (language)
            {
                case ProgrammingLanguage.LAD:
                    return "LAD";
                case ProgrammingLanguage.FBD:
                    return "FBD";
                case ProgrammingLanguage.BASFBD:
                    return ProgrammingLanguage.CFC.ToString();
                default:
                    return language.ToString();
            }
        }

        public static bool IsSysLibIDB(IIECPLObject iecplObject)
        {
            // Objects that are not data blocks, or that have a null source, give a null source
            // here.
            var sourceObject = (iecplObject as IDataBlock)?.SourceObject;
            // A null source gives a null Kind, and the lifted comparison with SystemBlock is then
            // false.
            return sourceObject?.Kind == BlockKind.SystemBlock;
        }

        /// <summary>
        /// Returns true for exactly the 24 listed attribute names. The string switch compares by
        /// exact ordinal match, so a name in different case, or null, gives false.
        /// </summary>
        public static bool OBSpecAttributes(string attributeName)
        {
            switch (attributeName)
            {
                case "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass":
                case "PlcLanguages.BlockLogic.Block.OpnsUIntPip":
                case "PlcLanguages.BlockLogic.Block.Priority":
                case "PlcLanguages.BlockLogic.Block.MaxBufferedEvents":
                case "PlcLanguages.BlockLogic.Block.SMC.SyncCycleTime":
                case "PlcLanguages.BlockLogic.Block.ReportEvents":
                case "PlcLanguages.BlockLogic.Block.TimeError":
                case "PlcLanguages.BlockLogic.Block.Threshold":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime":
                case "PlcLanguages.BlockLogic.Block.SMC.DistributedIOAsString":
                case "PlcLanguages.BlockLogic.Block.TimeOfDayExecution":
                case "PlcLanguages.BlockLogic.Block.TimeOfDayStartDate":
                case "PlcLanguages.BlockLogic.Block.TimeOfDayTimeOfDay":
                case "PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem":
                case "PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleTime":
                case "PlcLanguages.BlockLogic.Block.SMC.CyclicCycleTime":
                case "PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleFactorOpns":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO":
                case "PlcLanguages.BlockLogic.Block.SMC.EventTypeAsOBDataExchangeMode":
                case "PlcLanguages.BlockLogic.Block.TransformationDBNumber":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber":
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }

            }
        }

        /// <summary>
        /// Check the resulting <paramref name="text4SanityCheck"/> for invalid characters. If invalid characters are
        /// found, an UserException is thrown with the FeedBack resource 'Opns_Fbk_StringSanityError_Attribute' using
        /// the given <paramref name="attributeName"/>
        /// </summary>
        /// <param name="text4SanityCheck">The text4SanityCheck to be checked</param>
        /// <param name="attributeName"></param>
        /// <param name="node">Optional Parameter. If Node is not null an Attribute is given. Node can only be non null, if
        /// Attribute is not null.</param>
        /// <param name="uid">Optional parameter</param>
        /// <exception cref="UserException">Thrown if the text4SanityCheck contained not allowed characters.
        /// The FeedBack string is localized for the use in an GUI Application</exception>
        public static void CheckSingleLineText(string text4SanityCheck, string attributeName, string node, string uid = null)
        {
            // Null or empty text skips the sanitizer, so empty values always pass.
            if (!string.IsNullOrEmpty(text4SanityCheck))
            {
                // StringSanitizer.Check returns an error index, with -1 meaning no violation. The
                // helper below turns any other value into an exception.
                CheckStringSanityError(StringSanitizer.Check(text4SanityCheck, RuleSet.SingleLineText), attributeName, node, uid);
            }
        }

        /// <summary>
        /// Same flow as CheckSingleLineText, but with the MultiLineText rule set.
        /// </summary>
        public static void CheckForMultiLineText(string text4SanityCheck, string attributeName, string node, string uid = null)
        {
            if (!string.IsNullOrEmpty(text4SanityCheck))
            {
                CheckStringSanityError(StringSanitizer.Check(text4SanityCheck, RuleSet.MultiLineText), attributeName, node, uid);
            }
        }

        /// <summary>
        /// Uses the Name rule set, and node is optional here, unlike the two checks above.
        /// </summary>
        public static void CheckForName(string text4SanityCheck, string attributeName, string node = null, string uid = null)
        {
            if (!string.IsNullOrEmpty(text4SanityCheck))
            {
                CheckStringSanityError(StringSanitizer.Check(text4SanityCheck, RuleSet.Name), attributeName, node, uid);
            }
        }

        /// <summary>
        /// Also checks against the Name rule set but reports its own error. The message names only
        /// the parameter and carries no node or uid.
        /// </summary>
        public static void CheckForParameter(string text4SanityCheck, string parameterName)
        {
            if (!string.IsNullOrEmpty(text4SanityCheck))
            {
                var ixError = StringSanitizer.Check(text4SanityCheck, RuleSet.Name);
                // Any index of zero or more is a violation.
                if (ixError > -1)
                {
                    if (!string.IsNullOrEmpty(parameterName))
                    {
                        // The message arguments are the parameter name and the index as text; for
                        // example, index 3 gives "3".
                        throw new UserException(FeedbackOpennessName, "Opns_Fbk_StringSanityError_Parameter",
                            new[] { (MultilingualText)parameterName, (MultilingualText)ixError.ToString() });
                    }
                    // When parameterName is null or empty, the violation surfaces as
                    // ArgumentNullException instead of a UserException.
                    throw new ArgumentNullException(parameterName);
                }
            }
        }

        /// <summary>
        /// The steps run in order: read the cache, and on a miss gather the license info, run the
        /// check, and set the cache only on success. A failed check throws and leaves the flag
        /// false, so every later call checks again.
        /// </summary>
        public static void CheckStep7License(ICoreObject scopeObject)
        {
            // The cache service is resolved by id through the working context's DlcResolver.
            var opnsLicenseCheckCacheDlc = scopeObject.GetWorkingContext().DlcResolver.Get<IOpnsLicenseCheckCache>("Siemens.Simatic.PlcLanguages.BlockLogic.OpnsLicenseCheckCache");
            if (opnsLicenseCheckCacheDlc.ValidLicenseFound == true)
            {
                return;
            }

            RequiredLicenseInformation licenseInformation;
            // The license info is fetched before the check because the exception thrown on failure
            // needs its EditionName.
            InternalUtilities.GetRequiredLicenseInformation(scopeObject, out licenseInformation);
            if (!InternalUtilities.CheckLicenseOpenness(scopeObject.GetWorkingContext(), scopeObject))
            {
                throw EngineeringExceptionFactory.LicenseNotFoundException(licenseInformation.EditionName);
            }

            opnsLicenseCheckCacheDlc.ValidLicenseFound = true;
        }

        /// <summary>
        /// Returns the exception instead of throwing it and gives null when the object counts as
        /// offline, so the caller decides whether to throw.
        /// </summary>
        public static UserException CheckOffline(ICoreObject offlineObject)
        {
            if (IsNotOffline(offlineObject))
            {
                return new UserException(FeedbackOpennessName, "Openness_FeedBack_OnlineIsNotSupported", null);
            }
            return null;
        }

        /// <summary>
        /// Throwing counterpart of CheckOffline, with the same feedback message.
        /// </summary>
        public static void CheckOfflineAndThrowException(ICoreObject offlineObject)
        {
            if (IsNotOffline(offlineObject))
            {
                throw new UserException(FeedbackOpennessName, "Openness_FeedBack_OnlineIsNotSupported", null);
            }
        }

        /// <summary>
        /// Checks the online state only under the IsOpennessModeActive condition, with migration
        /// off and external application mode on. This state is built from the target's working
        /// context and is not null-checked.
        /// </summary>
        public static void CheckTargetOfflineAndThrowException(ICoreObject controllerTarget)
        {
            var engineeringState = StateFactory.CreateEngineeringStateInstance(controllerTarget.GetWorkingContext(), true);
            if (!engineeringState.MigrationMode && engineeringState.ExternalApplicationMode)
            {
                CheckOfflineAndThrowException(controllerTarget);
            }
        }

        /// <summary>
        /// An object counts as not offline only when all three hold: the environment is
        /// StandardApplication, the online service reports online, and the object's target is
        /// Online. Short-circuit evaluation skips the service calls in any other environment.
        /// </summary>
        private static bool IsNotOffline(ICoreObject offlineObject)
        {
            var workingContext = offlineObject.GetWorkingContext();
            return workingContext.WorkingContextEnvironment == WorkingContextEnvironment.StandardApplication
                        && GetOnlineService(workingContext).IsOnline
                        && IsProjectTargetInOnlineState(offlineObject.GetTarget());
        }

        /// <summary>
        /// Only the exact Online state counts; every other TargetOnlineState is treated as offline.
        /// </summary>
        private static bool IsProjectTargetInOnlineState(ICoreObject offlineTarget)
        {
            return GetOnlineService(offlineTarget.GetWorkingContext()).GetOnlineState(offlineTarget) == TargetOnlineState.Online;
        }

        /// <summary>
        /// The service is fetched again through the facade singleton on each call.
        /// </summary>
        private static ISplOnlineService GetOnlineService(IWorkingContext workingContext)
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<ISplOnlineService>(workingContext);
        }

        /// <summary>
        /// An index of -1 means no error and returns quietly. Otherwise the message depends on the
        /// arguments: with both attributeName and node it names both plus uid (empty if null) and
        /// the index; with only one, it uses that one's message. For example, attributeName "Name",
        /// node null and index 5 give Opns_Fbk_StringSanityError_Attribute with "Name" and "5".
        /// </summary>
        private static void CheckStringSanityError(int ixError, string attributeName, string node, string uid = null)
        {
            if (ixError != -1)
            {
                if (!string.IsNullOrEmpty(attributeName) && !string.IsNullOrEmpty(node))
                {
                    throw new UserException(FeedbackOpennessName, "Opns_Fbk_StringSanityError_Attribute_Node",
                               new[]
                               {
                                    (MultilingualText)attributeName,
                                    (MultilingualText)node,
                                    (MultilingualText)(uid?? ""),
                                    (MultilingualText)ixError.ToString()
                               });
                }
                if (!string.IsNullOrEmpty(attributeName))
                {
                    throw new UserException(FeedbackOpennessName, "Opns_Fbk_StringSanityError_Attribute",
                                new[] { (MultilingualText)attributeName, (MultilingualText)ixError.ToString() });
                }
                if (!string.IsNullOrEmpty(node))
                {
                    throw new UserException(FeedbackOpennessName, "Opns_Fbk_StringSanityError_Node",
                                new[] { (MultilingualText)node, (MultilingualText)(uid ?? ""), (MultilingualText)ixError.ToString() });
                }
                // Reached only when both attributeName and node are null or empty.
                throw new ArgumentNullException("At least one of the parameters should be set "
                    + nameof(attributeName) + " and/or " + nameof(node));
            }
        }
    }
}
