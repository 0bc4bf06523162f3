using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{
    /// <summary>
    /// Represents a decentral headmodule (Welrator or 3rd party)
    /// </summary>
    /// <remarks>
    /// In contrast to the Welrator headmodule implementation this class is not bound to the selected interface.
    /// It is possible to have multiple decentral headmodules on the same bus as long as every headmodule has
    /// a different decentral interface
    /// </remarks>
    internal class DecentralHeadmodule : IDecentralHeadModule
    {
        private readonly ICoreObject m_Headmodule;
        /// <summary>
        /// The position number selects the interface element inside this headmodule, so the same
        /// number is reused for a redundant partner.
        /// </summary>
        private readonly int m_PositionNumber;
        private IDecentralInterface m_DecentralInterface;

        /// <summary>
        /// Gets the decentral interface
        /// </summary>
        public IDecentralInterface DecentralInterface
        {
            get
            {
                // The interface is resolved once and then cached, but only after a lookup
                // succeeds.
                if (m_DecentralInterface == null)
                {
                    var interfaceCore = m_Headmodule.GetElementByPositionNumber(m_PositionNumber);
                    // A missing element leaves the cache null, so the lookup is retried on the
                    // next access and the property may return null.
                    if (interfaceCore != null)
                    {
                        m_DecentralInterface = new DecentralInterface(interfaceCore);
                    }
                }

                return m_DecentralInterface;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="headModule">The headmodule</param>
        /// <param name="positionNumber">The position number of the decentral interface specific to the headmodule</param>
        public DecentralHeadmodule(ICoreObject headModule, int positionNumber)
        {
            // The position number is not validated here; an unmatched number only shows up as a
            // null DecentralInterface.
            this.m_Headmodule =  headModule ?? throw new ArgumentNullException(nameof(headModule));
            this.m_PositionNumber = positionNumber;
        }
    }
}
