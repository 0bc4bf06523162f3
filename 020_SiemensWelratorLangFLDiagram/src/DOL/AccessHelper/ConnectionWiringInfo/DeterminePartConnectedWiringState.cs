using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionWiringInfo
{
    /// <summary>
    /// Class to get informations about the wiring state of the current part connection.
    /// E.g. ConnectedWiringState (Powerline, Error, NotConnected, ShortWire, LongWire)
    /// </summary>
    internal class DeterminePartConnectedWiringState : DeterminePartConnectedWiringBase
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the DeterminePartConnectedWiringState class.
        /// </summary>
        /// <param name="partConnection">
        /// the part connection object for which the Access helper check the possibilities
        /// </param>
        public DeterminePartConnectedWiringState(IFLDPartConnection partConnection) : base(partConnection)
        {
        }
        #endregion

        #region public method      
        /// <summary>
        /// Determines the wire state (not connected, short wire, long wire, powerline, error).
        /// </summary>
        public PartConnectedWiringState GetPartConnectedWiringState()
        {
            // Checks run in order, so a broken wire is reported as Error before its powerline flag
            // is considered. For example, a powerline wire with one connection is Powerline, while
            // a plain wire with one connection is Error.
            PartConnectedWiringState retVal = PartConnectedWiringState.NotConnected;

            if (Wire != null)
            {
                if (Wire.AccessHelper.ConnectionCount <= 0)
                {
                    retVal = PartConnectedWiringState.Error;
                }
                //a wire without a powerline needs at least two connections
                else if (!Wire.Powerline && Wire.AccessHelper.ConnectionCount <= 1)
                {
                    retVal = PartConnectedWiringState.Error;
                }
                else if (!Wire.Connections.Contains(PartConnection))
                {
                    retVal = PartConnectedWiringState.Error;
                }
                else if (Wire.Powerline)
                {
                    retVal = PartConnectedWiringState.Powerline;
                }
                else if (Wire.AccessHelper.ConnectionCount == 2)
                {
                    retVal = PartConnectedWiringState.ShortWire;
                }
                else if (Wire.AccessHelper.ConnectionCount > 2)
                {
                    retVal = PartConnectedWiringState.LongWire;
                }
            }

            return retVal;
        }
        #endregion public method      
    }
}
