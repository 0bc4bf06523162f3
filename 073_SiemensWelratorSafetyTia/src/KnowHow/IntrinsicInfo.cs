/*
 * Holds what is known about one intrinsic gate: its names, version GUID, target names, supported
 * safety system versions, selectors and related gates. GetSelectors builds a new list from
 * Selectors for a requested overflow mode. Selectors without a SubSelector pass through unchanged.
 * A selector with a SubSelector is replaced by a copy whose value comes from the SubSelector, but
 * only when the SubSelector's type matches the mode: DIntOverflowFormat for overflow, UIntFormat
 * otherwise.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public class IntrinsicInfo : Welrator.Safety.Interface.KnowHow.IIntrinsicInfo
    {
        #region Members

        /// <summary>
        /// Fields start as empty strings and empty lists, so the getters return non-null values
        /// until a setter assigns null.
        /// </summary>
        private string m_GateName = string.Empty;
        private string m_ImplementationName = string.Empty;
        private List<string> m_SafetySystemVersions = new List<string>();
        private string m_VersionGuid = string.Empty;
        private List<string> m_TargetNames = new List<string>();

        #endregion

        #region Getter & Setter

        public string GateName
        {
            get { return m_GateName; }
            set { m_GateName = value; }
        }

        public string ImplementationName
        {
            get { return m_ImplementationName; }
            set { m_ImplementationName = value; }
        }

        public List<string> SafetySystemVersions
        {
            get { return m_SafetySystemVersions; }
            set { m_SafetySystemVersions = value; }
        }

        public string VersionGuid
        {
            get { return m_VersionGuid; }
            set { m_VersionGuid = value; }
        }

        public List<string> TargetNames
        {
            get { return m_TargetNames; }
            set { m_TargetNames = value; }
        }

        /// <summary>
        /// Unlike the fields above, Selectors and RelatedGates start as null; GetSelectors
        /// enumerates Selectors, so it must be assigned before that call.
        /// </summary>
        public List<Welrator.Safety.Interface.KnowHow.ISelector> Selectors { get; set; }

        public List<Welrator.Safety.Interface.KnowHow.IRelatedGate> RelatedGates { get; set; }

        public List<Welrator.Safety.Interface.KnowHow.ISelector> GetSelectors(bool overflow)
        {
            // Go through Selectors to replace the Selectors having a SubSelector by the one matching the requested mode
            // Note: the OV and non-OV mode can only be determined by checking the SelectorType value (DInt or UInt)
            List<Welrator.Safety.Interface.KnowHow.ISelector> lstSelectors = new List<Welrator.Safety.Interface.KnowHow.ISelector>();
            // Example: with overflow true, a selector whose SubSelector is UIntFormat matches
            // neither replacement branch. Because it has a SubSelector, it is not kept as a normal
            // selector either, so it is dropped from the result.
            foreach (Welrator.Safety.Interface.KnowHow.ISelector selector in Selectors)
            {
                // create the OverFlow Mode Selector
                if (selector.SubSelector != null && overflow == true
                    && selector.SubSelector.SelectorType == Welrator.Safety.Interface.KnowHow.SelectorTypeEnum.DIntOverflowFormat)
                {
                    // The copy keeps the outer selector's type, name and build-in type and takes
                    // only the value from the SubSelector; the original selector in Selectors is
                    // left unchanged.
                    Selector newSelector = new Selector();
                    newSelector.SelectorType = selector.SelectorType;
                    newSelector.SelectorName = selector.SelectorName;
                    newSelector.SelectorValue = selector.SubSelector.SelectorValue;
                    newSelector.SelectorBuildInType = selector.SelectorBuildInType;
                    lstSelectors.Add(newSelector);
                }

                // non-OverFlow Mode
                if (selector.SubSelector != null && overflow == false
                    && selector.SubSelector.SelectorType == Welrator.Safety.Interface.KnowHow.SelectorTypeEnum.UIntFormat)
                {
                    Selector newSelector = new Selector();
                    newSelector.SelectorType = selector.SelectorType;
                    newSelector.SelectorName = selector.SelectorName;
                    newSelector.SelectorValue = selector.SubSelector.SelectorValue;
                    newSelector.SelectorBuildInType = selector.SelectorBuildInType;
                    lstSelectors.Add(newSelector);
                }

                // Normal Selectors
                if (selector.SubSelector == null)
                {
                    // Selectors without a SubSelector are added as the same instance, not copied.
                    lstSelectors.Add(selector);
                }
            }

            return lstSelectors;
        }

        #endregion
    }
}
