using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Filter settings to be applied for the xref TC tag View.
    /// </summary>
    public class TCFilter
    {
        /// <summary>
        /// The list instance is created once and never replaced. FilterExpressions always returns
        /// this same list, so holders of it see every later SetFilterExpressions.
        /// </summary>
        private readonly IList<string> m_FilterExpressions = new List<string>();
        private bool m_UsedAddresses;
        private bool m_FreeHardwareAddresses;
        private bool m_RetainToggleState;
        /// <summary>
        /// Stored only as given. Nothing in this class derives it from the other options, so
        /// callers keep it in step with them.
        /// </summary>
        private bool m_IsFilterEnabled;
        private bool m_IsOnlyAssigned;
        /// <summary>
        /// Kept independent of the factory's range; the display sets it for the filtering it
        /// requests.
        /// </summary>
        private WelratorAddressRange m_AddressRange;

        /// <summary>
        /// Flag to Show used addresses.
        /// </summary>
        public bool ShowUsedAddresses
        {
            get
            {
                return m_UsedAddresses;
            }
            set
            {
                m_UsedAddresses = value;
            }
        }

        /// <summary>
        /// Flag to Show all valid free hardware addresses.
        /// </summary>
        public bool ShowFreeHardwareAddresses
        {
            get
            {
                return m_FreeHardwareAddresses;
            }
            set
            {
                m_FreeHardwareAddresses = value;
            }
        }

        /// <summary>
        /// Flag to Show retained symbol for the timers or counter if configured in ram memory.
        /// </summary>
        public bool ShowRetainedSymbol
        {
            get
            {
                return m_RetainToggleState;
            }
            set
            {
                m_RetainToggleState = value;
            }
        }

        /// <summary>
        /// Flag is required to reset the filter button, if all the filter options are default.
        /// </summary>
        public bool IsFilterEnabled
        {
            get
            {
                return m_IsFilterEnabled;
            }
            set
            {
                m_IsFilterEnabled = value;
            }
        }

        /// <summary>
        /// Flag to Shows only used addresses requested.
        /// </summary>
        public bool IsOnlyAssigned
        {
            get
            {
                return m_IsOnlyAssigned;
            }
            set
            {
                m_IsOnlyAssigned = value;
            }
        }

        /// <summary>
        /// AddressRange to be filtered requested by the display.
        /// </summary>
        public WelratorAddressRange AddressRange
        {
            get
            {
                return m_AddressRange;
            }
            set
            {
                m_AddressRange = value;
            }
        }

        /// <summary>
        /// The property is filled with the input expression provided by the DomainGrid filter pane.
        /// Hence the property contains only the expressions with an address range.
        /// </summary>
        public IList<string> FilterExpressions
        {
            get { return m_FilterExpressions; }
        }

        /// <summary>
        /// Fill the list of expressions provided in input
        /// </summary>
        public void SetFilterExpressions(IList<string> fList )
        { 
            // Clearing first makes the input replace the previous expressions instead of appending
            // to them; an empty input leaves the filter with no expressions.
            m_FilterExpressions.Clear();
            m_FilterExpressions.AddRange(fList);
        }
    }
}
