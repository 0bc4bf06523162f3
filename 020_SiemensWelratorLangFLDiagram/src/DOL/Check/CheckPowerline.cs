/*
 * Counts the wires of a net that are flagged as powerline and judges that count by the net's
 * programming language. Check calls CountPowerlines once and turns the count into a result. A
 * LAD-family net needs exactly one powerline, and an FBD-family net needs none. Any other language
 * throws instead of returning a result.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
    internal class CheckPowerline
    {
        #region Private members

        IFLDNet m_Net;

        #endregion // Private members

        #region Constructor

        public CheckPowerline(IFLDNet net)
        {
            if (net == null) { throw new ArgumentNullException("net"); }
            m_Net = net;
        }

        #endregion // Constructor

        #region Private properties

        private BlockHandling.DOLExternal.ProgrammingLanguage Language { get { return m_Net.Language; } }

        private IEnumerable<IFLDWire> Wires { get { return m_Net.Wires.Values; } }

        #endregion // Private properties

        #region Private methods

        /// <summary>
        /// Walks every wire in the net's wire dictionary; a net with no wires yields 0.
        /// </summary>
        private UInt32 CountPowerlines()
        {
            UInt32 powerlineCounter = 0;
            // Count wires with powerline.
            foreach (IFLDWire wire in Wires)
            {
                if (wire.Powerline) { ++powerlineCounter; }
            }
            return powerlineCounter;
        }

        #endregion // Private methods

        #region public methods

        /// <summary>
        /// Example: a LAD net with two powerline wires gives ToManyPowerlinesFound, and an FBD net
        /// with one gives FoundUnexpectedPowerline.
        /// </summary>
        public CheckPowerlineResult Check()
        {
            CheckPowerlineResult result = CheckPowerlineResult.ok;
            UInt32 powerlineCount = CountPowerlines();
            // Evaluate powerline count depending on programmingLanguage.
            if (Language.IsAnyLAD())
            {
                if (powerlineCount < 1)
                {
                    result = CheckPowerlineResult.NoPowerlineFound;
                }
                else if (powerlineCount > 1)
                {
                    result = CheckPowerlineResult.ToManyPowerlinesFound;
                }
            }
            else if (Language.IsAnyFBD())
            {
                if (powerlineCount > 0)
                {
                    result = CheckPowerlineResult.FoundUnexpectedPowerline;
                }
            }
            else
            {
                // Languages outside both families are an error here, not a pass.
                throw new NotImplementedException(string.Format("Unhandled programmingLanguage: '{0}'", Language));
            }

            return result;
        }

        #endregion // public methods
    }
}
