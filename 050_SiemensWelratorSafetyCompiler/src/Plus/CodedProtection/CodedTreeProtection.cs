using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection
{
    /// <summary>
    /// Unterstützt die sukzessive kodierung eines kodierten Baumes.
    /// </summary>
    /// <remarks>
    /// In aufeinander aufbauenden Schritten kann verlangt werden, dass ein Baum immer stärker kodier wird.
    /// Die verschiedenen Schritte sind in der Rangfolge vorgegeben. Es ist bekannt, welcher Schritt als nächstes erwartet wird.
    /// Implementierungen einer <see cref="IProtector"/> implementieren die Kodierung von spezifischen Teilen des Baumes.
    /// </remarks>
    internal class CodedTreeProtection : ICodedTreeProtection
    {
        /// <summary>
        /// Set to null once ProtectData has run, so the tree is no longer referenced after the last
        /// step.
        /// </summary>
        private ICodedTree m_CodedTree;
        private readonly IBlockInterfaceVariableCreatorInternal m_BlockInterfaceVariableCreator;
        /// <summary>
        /// Each protector list is walked exactly once, in the step that owns it, and is then
        /// released.
        /// </summary>
        private IEnumerable<IProtector> m_LoadProtectors;
        private IEnumerable<IProtector> m_PreProtectors;
        private IEnumerable<IProtector> m_MainProtectors;
        private IEnumerable<IProtector> m_StoreProtectors;
        private IEnumerable<IProtector> m_DataProtectors;
        /// <summary>
        /// The current step in the fixed order NotStarted, Prepared, Protected, ProtectData. Any
        /// exception inside a step moves it to Failed, and no step can start from Failed.
        /// </summary>
        private CodedTreeProtectionState m_ProtectionState;

        /// <summary>
        /// Erzeugt einen protector-Opject zu einem bestimmten kodierten Baum.
        /// </summary>
        /// <param name="codedTree">Der Baum der kodiert werden soll.</param>
        /// <param name="blockInterfaceVariableCreator">Hiermit werden interfaces erzeugt, die bei der kodierung verwendet werden.</param>
        /// <param name="loadProtectors">Stellen die Kodiereungsstufen bis zum laden bereit.</param>
        /// <param name="preProtectors">Stellen die KodiereungsStufen im loadfähigen format bereit.</param>
        /// <param name="mainProtectors">Stellen die KodiereungsStufen im im kodierten Format bereit.</param>
        /// <param name="storeProtectors">Stellen die KodiereungsStufen in IL-Form repräsentiert bereit.</param>
        /// <param name="dataProtectors">Stellen die KodiereungsStufen bereit, die auf Module/Officecode operieren.</param>
        public CodedTreeProtection(ICodedTree codedTree, IBlockInterfaceVariableCreatorInternal blockInterfaceVariableCreator,
          IEnumerable<IProtector> loadProtectors, IEnumerable<IProtector> preProtectors, IEnumerable<IProtector> mainProtectors,
          IEnumerable<IProtector> storeProtectors, IEnumerable<IProtector> dataProtectors)
        {
            // Only the tree is checked here. The protector lists and the interface creator are
            // used unchecked, so a null one fails when its step runs and leaves the object in
            // Failed.
            if (codedTree == null) { throw new ArgumentNullException("codedTree"); }
            m_CodedTree = codedTree;
            m_BlockInterfaceVariableCreator = blockInterfaceVariableCreator;
            m_LoadProtectors = loadProtectors;
            m_PreProtectors = preProtectors;
            m_MainProtectors = mainProtectors;
            m_StoreProtectors = storeProtectors;
            m_DataProtectors = dataProtectors;
            m_ProtectionState = CodedTreeProtectionState.NotStarted;
        }

        /// <summary>
        /// Durchläuft die <see cref="IProtector"/>, die auf die Kodierungsstufen zum Laden vorbereiten.
        /// </summary>
        public void PrepareProtect()
        {
            // This is the first step and is only allowed from NotStarted. Calling it a second time
            // throws FCodedProtectionException.
            Do(CodedTreeProtectionState.NotStarted, CodedTreeProtectionState.Prepared,
               () =>
                {
                    // The order matters: load protectors run first, then the block interface
                    // variables are protected, and only then do the pre protectors see the tree.
                    ProtectWith(m_LoadProtectors);
                    m_BlockInterfaceVariableCreator.ProtectFobInterfaces(m_CodedTree);
                    ProtectWith(m_PreProtectors);
                    // These lists are dropped because no later step uses them. A repeated call is
                    // rejected by the state check before these fields would be read.
                    m_PreProtectors = null;
                    m_LoadProtectors = null;
                });
        }

        /// <summary>
        /// Durchläuft die <see cref="IProtector"/>, die die Kodierungsstufen zum Ausführen implementieren.
        /// </summary>
        public void Protect()
        {
            // Only allowed after PrepareProtect has succeeded. Main protectors run before store
            // protectors.
            Do(CodedTreeProtectionState.Prepared, CodedTreeProtectionState.Protected,
               () =>
                {
                    ProtectWith(m_MainProtectors);
                    ProtectWith(m_StoreProtectors);
                });
        }

        /// <summary>
        /// Durchläuft die <see cref="IProtector"/>, die die Kodierungsstufen implementieren die auf Moduldaten oder Officecode operieren.
        /// </summary>
        public void ProtectData()
        {
            // The last step. After it, the tree and all remaining protector lists are released and
            // no further step is accepted.
            Do(CodedTreeProtectionState.Protected, CodedTreeProtectionState.ProtectData,
               () =>
               {
                   ProtectWith(m_DataProtectors);
                   // The fields are cleared only when the data protectors finish without an
                   // exception. If one throws, the references are kept and the state is Failed.
                   m_CodedTree = null;
                   m_MainProtectors = null;
                   m_StoreProtectors = null;
                   m_DataProtectors = null;
               });
        }

        /// <summary>
        /// Runs one step. The state is advanced before the action, so a reentrant or parallel call
        /// of the same step is rejected. On any exception the state becomes Failed and the
        /// exception is rethrown unchanged.
        /// </summary>
        private void Do(CodedTreeProtectionState assertState, CodedTreeProtectionState endState, Action action)
        {
            AdvanceProtectionState(assertState, endState);
            try
            {
                action.Invoke();
            }
            catch (Exception)
            {
                Fail();
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Protectors run in the order the enumerable yields them. An empty list does nothing, and
        /// a null list throws NullReferenceException.
        /// </summary>
        private void ProtectWith(IEnumerable<IProtector> protectors)
        {
            foreach (IProtector protector in protectors)
            {
                protector.Protect();
            }
        }

        /// <summary>
        /// The check and the update are not synchronised, so one instance must only be driven from
        /// one thread.
        /// </summary>
        private void AdvanceProtectionState(CodedTreeProtectionState assertState, CodedTreeProtectionState endState)
        {
            if (m_ProtectionState != assertState)
            {
                // The message names the current state and the requested end state. For example,
                // calling Protect twice gives "Invalid statechange from Protected to Protected."
                throw new FCodedProtectionException(string.Format("Invalid statechange from {0} to {1}.", m_ProtectionState, endState));
            }
            m_ProtectionState = endState;
        }

        private void Fail()
        {
            m_ProtectionState = CodedTreeProtectionState.Failed;
        }

        /// <summary>
        /// The declaration order does not match the step order (ProtectData comes after Failed).
        /// Only the explicit assert and end pairs in Do define the sequence.
        /// </summary>
        private enum CodedTreeProtectionState
        {
            NotStarted,
            Prepared,
            Protected,
            Failed,
            ProtectData
        }
    }
}
