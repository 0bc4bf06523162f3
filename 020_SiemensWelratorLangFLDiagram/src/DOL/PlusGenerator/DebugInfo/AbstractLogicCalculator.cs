using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    /// <summary>
    /// Represents logic calculator to calculate the Ladder logic.
    /// </summary>
    /// <seealso cref="ILogicCalculator" />
    internal abstract class AbstractLogicCalculator : ILogicCalculator
    {
        #region Private field

        private IDebugOperand m_Rlo;
        private IDebugOperand m_OrLogicLogicRloWithoutPowerFlowIn;

        #endregion

        #region Abstract member

        /// <summary>
        /// Gets the AND logic.
        /// </summary>
        /// <returns>
        /// The and logic.
        /// </returns>
        public abstract ILogicOperation And();

        /// <summary>
        /// Gets the OR logic.
        /// </summary>
        /// <returns>
        /// The OR logic.
        /// </returns>
        public abstract ILogicOperation Or();

        /// <summary>
        /// Gets the get nested or.
        /// </summary>
        /// <returns>
        /// The get nested or.
        /// </returns>
        public abstract ILogicOperation NestedOr();

        /// <summary>
        /// Gets the nested AND logic.
        /// </summary>
        /// <returns>
        /// The nested and logic.
        /// </returns>
        public abstract ILogicOperation NestedAnd();

        /// <summary>
        /// Gets the xor logic.
        /// </summary>
        /// <returns>
        /// The xor logic.
        /// </returns>
        public abstract ILogicOperation Xor();
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the RLO.
        /// </summary>
        /// <value>
        /// The RLO.
        /// </value>
        public IDebugOperand Rlo
        {
            get
            {
                return m_Rlo;
            }
            set
            {
                // Null is rejected, so once Rlo has been set it can never go back to null. Before
                // the first set it is null.
                m_Rlo = value ?? throw new ArgumentNullException("value");
            }
        }

        /// <summary>
        /// Gets or sets the RLO of the Ladder logic without power flow in.
        /// </summary>
        /// <value>
        /// The RLO of the Ladder logic without power flow in.
        /// </value>
        public IDebugOperand LadLogicRloWithouPowerFlowIn
        {
            get
            {
                return m_OrLogicLogicRloWithoutPowerFlowIn;
            }
            set
            {
                // Null is rejected here too; before the first set the property reads as null.
                m_OrLogicLogicRloWithoutPowerFlowIn = value ?? throw new ArgumentNullException("value");
            }
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Keyed by tap wire uid. Saving twice for the same uid keeps the later RLO.
        /// </summary>
        private IDictionary<int, IDebugOperand> TabRlos { get; } = new Dictionary<int, IDebugOperand>();
        #endregion

        #region Public method

        /// <summary>
        /// Saves the RLO at tab.
        /// </summary>
        /// <param name="tabWireUid">The tab wire uid.</param>
        public void SaveRloAtTab(int tabWireUid)
        {
            // Stores whatever Rlo holds at this moment, which can be null if Rlo has never been
            // set.
            TabRlos[tabWireUid] = Rlo;
        }

        /// <summary>
        /// Gets the RLO of tab.
        /// </summary>
        /// <param name="tabWireUid">The tab wire uid.</param>
        /// <returns>
        /// The RLO of tab.
        /// </returns>
        public IDebugOperand GetRloAtTab(int tabWireUid)
        {
            // Reading a uid that was never saved throws KeyNotFoundException, so SaveRloAtTab must
            // run first for that wire.
            return TabRlos[tabWireUid];
        }
        #endregion
    }
}
