using Siemens.Automation.ObjectFrame.Extensions.OfflineOnlineEquivalence;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef {
    /// <summary>
    /// Describes the data for call structure filters
    /// </summary>
    public interface ICallStructureFilter {
        /// <summary>
        /// Indicates whether the consistency should be checked
        /// </summary>
        bool CheckConsistency { get; set; }

        /// <summary>
        /// Indicates whether multiple calls should be combined
        /// </summary>
        bool CombineMultipleCalls { get; set; }

        /// <summary>
        /// Indicates whether the grid is collapsed
        /// </summary>
        bool IsGridCollapsed { get; set; }

        /// <summary>
        /// Indicates whether the maximum local data should be displayed
        /// </summary>
        bool MaximalLocalData { get; set; }

        /// <summary>
        /// Indicates whether the double calls should be shown
        /// </summary>
        bool ShowDoubleCalls { get; set; }

        /// <summary>
        /// Indicates whether the conflicts should only be viewd
        /// </summary>
        bool ShowOnlyConflicts { get; set; }
    }
}
