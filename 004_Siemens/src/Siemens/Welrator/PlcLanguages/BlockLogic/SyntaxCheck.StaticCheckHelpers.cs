/*
 * Static helpers for the block syntax check, with no state shared between them. One decides
 * whether a called element's need for an instance can't be met given the calling block's class.
 * Another passes messages from element-specific checks to the error logger and merges their
 * severities into one result. The third accepts a pin type id only inside a fixed range and
 * otherwise returns a parse error.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public partial class SyntaxCheck : ISyntaxCheck, IDisposable, Siemens.Welrator.PlcLanguages.PLInterface.ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        private static bool IsInstanceRequiredAndCanNotBeCreated(InstanceFlags instanceFlags, BlockClass callingBlockType)
        {
            // Elements without the NeedsInstance flag never fail this check.
            if (!Enumeration.HasAnyFlag(instanceFlags, InstanceFlags.NeedsInstance))
            {
                return false;
            }
            switch (callingBlockType)
            {
                // For these three calling block classes only a global instance can satisfy the
                // need; every other class also accepts a local one.
                case (BlockClass) 8:
                case (BlockClass) 13:
                case (BlockClass) 12:
                    return !Enumeration.HasAnyFlag(instanceFlags, InstanceFlags.CanInstanceBeGlobal);
                default:
                    return !Enumeration.HasAnyFlag(instanceFlags, InstanceFlags.CanInstanceBeGlobal) && !Enumeration.HasAnyFlag(instanceFlags, InstanceFlags.CanInstanceBeLocal);
            }
        }

        /// <summary>
        /// A uid of -1 logs messages for every entry; any other uid limits logging to entries whose
        /// ActualParamUID matches.
        /// </summary>
        private static LibElementSpecificSyntaxCheckResult AddErrorMessageToFeedbackFromSpecificSyntaxCheck(int uid, ILibElementSpecificSyntaxCheckData[] param, IErrorLogger errorLogger)
        {
            LibElementSpecificSyntaxCheckResult result = LibElementSpecificSyntaxCheckResult.NoErrorFound;
            for (int i = 0; i < param.Length; i++)
            {
                if (param[i].MessageCell != null && (uid == -1 || uid == param[i].ActualParamUID))
                {
                    LanguageEventArgs languageEventArgs = new LanguageEventArgs();
                    languageEventArgs.Message = param[i].MessageCell;
                    languageEventArgs.UId = param[i].ActualParamUID;
                    errorLogger.ChildErrorReport(languageEventArgs);
                    // An error-class message sets ErrorFound, and a later warning can't lower it
                    // back to WarningFound.
                    if (param[i].MessageCell.FeedbackMessageClass == (MessageClass) 3)
                    {
                        result = LibElementSpecificSyntaxCheckResult.ErrorFound;
                    }
                    else
                    {
                        if (param[i].MessageCell.FeedbackMessageClass == (MessageClass) 7 && result != LibElementSpecificSyntaxCheckResult.ErrorFound)
                        {
                            result = LibElementSpecificSyntaxCheckResult.WarningFound;
                        }
                    }
                }
                // A matching entry with ErrorState 0 stops the scan and returns NoErrorExpected,
                // even if a message for that same entry was just logged as an error.
                if (uid != -1 && uid == param[i].ActualParamUID && param[i].ErrorState == (ErrorState) 0)
                {
                    result = LibElementSpecificSyntaxCheckResult.NoErrorExpected;
                    break;
                }
            }
            return result;
        }

        private static bool CheckNullAsFBTDataType(int uid, uint pinRid, out ErrorInfo errorInfo)
        {
            // The high 16 bits must equal the fixed constant and the low 16 bits must be 1 to 90,
            // so a low half of 0 or 91 fails.
            if ((pinRid & 4294901760u) == 33816576u && (pinRid & 65535u) > 0 && (pinRid & 65535u) <= 90u)
            {
                errorInfo = default(ErrorInfo);
                return true;
            }
            errorInfo = new ErrorInfo(uid, BlockLogicError.BL_PARSE_10CD, Array.Empty<object>());
            return false;
        }
    }
}
