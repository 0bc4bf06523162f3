/*
 * Exposes a fail-safe load setting to Openness as two properties: the read-only message text and
 * the changeable program selection. The selection is cached in m_CurrentSelection from the
 * setting's Selected value at construction and updated only through SetSelection.
 */
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Openness.PropertyAdapter;
using ILoadSetting = global::Siemens.Automation.Openness.OnlineServices.Properties.ILoadSetting;

namespace Siemens.Welrator.Safety.Openness.Download
{
    /// <summary>
    /// Configuration provider for configurable downloads for FAILSAFE features.
    /// </summary>
    internal class SafetyProgramConfiguration : BaseDownloadConfiguration
    {
        #region constructors
        private readonly ILoadSettingSelection m_LoadSetting;
        private SafetyProgramSelections m_CurrentSelection;


        internal SafetyProgramConfiguration(ILoadSettingSelection loadSetting, IWorkingContext workingContext) : base((ILoadSetting)loadSetting, workingContext)
        {
            m_LoadSetting = loadSetting;
            // Selected is cast straight to the enum, so the integer values of
            // SafetyProgramSelections must match the setting's choice indices; SetSelection relies
            // on the same mapping in reverse.
            m_CurrentSelection = (SafetyProgramSelections)m_LoadSetting.Selected;
        }

        #endregion

        #region OnGetRelatedObjects

        /// <summary>
        /// No relations; the base turns this null into an empty collection.
        /// </summary>
        protected override IBrowsableCollection OnGetRelatedObjects(string relationName, IBrowsingFilter filter, BrowsableCollectionBehavior collectionBehavior)
        {
            return null;
        }

        #endregion
        #region OnGetPropertyAdapter

        protected override IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            if (string.Equals(name, "Engineering.Message"))
            {
                // Read-only, since no setter is passed; the text is rendered with the invariant
                // culture.
                return new GenericOpennessPropertyAdapter<string>(this, name, () => LoadSetting.Text.ToString(CultureInfo.InvariantCulture));
            }
            if (string.Equals(name, "Engineering.CurrentSelection"))
            {
                return new GenericOpennessPropertyAdapter<SafetyProgramSelections>(this, name, () => { return m_CurrentSelection; }, SetSelection);
            }
            return null;
        }

        #endregion

        #region Additional Ids
        protected override void OnWriteAdditionalIds(ICommonObjectIdWriter writer)
        {
                       
            writer.WriteString(m_LoadSetting?.ToString() + "SafetyProgramConfiguration");
        }

        #endregion
        /// <summary>
        /// Choose runs first, so if it throws, the cached selection keeps its old value.
        /// </summary>
        private void SetSelection(SafetyProgramSelections currentSelection)
        {
            m_LoadSetting.Choose((int)currentSelection);
            m_CurrentSelection = currentSelection; 
        }
    }
}
