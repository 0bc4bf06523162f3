using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{
    /// <summary>
    /// Represents a builder to create a decentral station with all its decentral headmodules.
    /// </summary>
    internal class DecentralStationBuilder : IDecentralStationBuilder
    {
        private ICoreObject m_DecentralInterface;

        public DecentralStationBuilder(ICoreObject decentralInterface)
        {
            m_DecentralInterface = decentralInterface ?? throw new ArgumentNullException(nameof(decentralInterface));            
        }

        /// <summary>
        /// Buildes a <see cref="IDecentralStation"/> object
        /// </summary>
        /// <returns>Returns a <see cref="IDecentralStation"/> object or null</returns>
        public IDecentralStation Build()
        {
            var headmodules = new List<IDecentralHeadModule>();
            var core = m_DecentralInterface.GetContainer();
            // An interface without a container gives no station at all; callers must handle a null
            // result.
            if (core == null)
            {
                return null;
            }

            // The partner headmodule is given the same position number, so both sides are assumed
            // to put their interface at the same position.
            var positionNumber = m_DecentralInterface.GetPositionNumber();
            var headmodule = new DecentralHeadmodule(core, positionNumber);
            headmodules.Add(headmodule);

            //Check for redundant partner
            var redundantHeadmodule = core.GetRedundantPartner();
            // With no redundant partner the station holds only the primary headmodule.
            if (redundantHeadmodule != null)
            {
                headmodules.Add(new DecentralHeadmodule(redundantHeadmodule, positionNumber));
            }

            return new DecentralStation(headmodules);
        }
    }
}
