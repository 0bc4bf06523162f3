/*
 * Describes one node in a tree of consistency messages: its kind, text and code, its parent and
 * children, its error and warning counts, and a navigator to the location it concerns.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.Database;
using Siemens.Welrator.PlcLanguages.Consistency.XRef.Internal;
using Siemens.Welrator.Lang.Common.DOLExternal.ErrorHandling;
using Siemens.Automation.ObjectFrame.DataBagContainer;
using Siemens.Automation.ObjectFrame.DataBagContainer.Internal.Settings;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;
using Siemens.Automation.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    /// <summary>
    /// Data Structure to log the consistency checking information
    /// </summary>
    public interface ICheckConsistencyInfo
    {
        MessageKind Class { get; set; }
        string Message { get; }
        ICheckConsistencyMessageCode MessageCode { get; }
        ICollection<ICheckConsistencyInfo> ChildMessages { get; }
        bool ContainsRelevantChildMessages { get; set; }
        ICheckConsistencyInfo ParentMessage { get; }
        bool IsSystemNode { get; }
        /// <summary>
        /// The flag narrows the returned hierarchy to paths that carry message codes.
        /// </summary>
        string GetCompleteMessageHierarchy(bool onlyPathsWithMessageCodes);

        /// <summary>
        /// With 2 critical errors and 1 plain error, ErrorCount reads 3, so critical errors must
        /// not be added to it a second time.
        /// </summary>
        uint ErrorCount { get; }    // includes critical errors
        uint CriticalWarningCount { get; }
        /// <summary>
        /// Likewise, WarningCount 4 with CriticalWarningCount 1 leaves 3 plain warnings.
        /// </summary>
        uint WarningCount { get; } // includes critical warnings

        Siemens.Automation.CommonServices.ILocationNavigator GotoNavigator { get; set; }
        ConsistencyCheckUserKHPBlockState UserKHPBlockState { get; set; }
    }
}
