/*
 * Collects the factories the failsafe coded protection needs and serves them. The identifier
 * mapping, global tree and propagation expectation factories are exposed as properties. Interface
 * protection and pre-coded variable initialization go to the block interface variable creator,
 * while tree protection and value converters go to the coded protection factory. The FOM package
 * is only held and handed back. Before and after each safety compile, the caches of the supplement
 * caching object factory and of the coded protection factory are both cleaned, so each compile
 * begins and ends with cleaned caches.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.InterfaceVariableCreator;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.Package;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection
{
    /// <summary>
    /// Stellt Dienste für das kodieren von Failsafe Bausteinen bereit.
    /// </summary>
    internal class FailsafeCodedProtectionImplementation :
        IFailsafeCodedProtection, ICoverVariableInitialize, IFCompileNotifications
    {
        /// <summary>
        /// Returned unchanged by CreateCodedProtectionFomPackage.
        /// </summary>
        private readonly IFomPackage m_FomPackage;
        /// <summary>
        /// Receives both interface protection and pre-coded variable initialization.
        /// </summary>
        private readonly IBlockInterfaceVariableCreator m_BlockInterfaceVariableCreator;

        /// <summary>
        /// Used only by Cleanup, which dereferences it at each compile notification, so it must be
        /// non-null for those.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        /// <summary>
        /// Initialisiert einen neuen <see cref="IFailsafeCodedProtection"/> mit Diensten und FOMs.
        /// </summary>
        /// <param name="fomPackage">Die Fom, die das Plugin hinzufügen möchte.</param>
        /// <param name="blockInterfaceVariableCreator">Fabrik, die für das kodieren von Variablen im Baustein, eignet.</param>
        /// <param name="globalTreeFactory">Kodieren von Variablen in .asg</param>

        internal FailsafeCodedProtectionImplementation(
            IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            IFomPackage fomPackage,
            IBlockInterfaceVariableCreator blockInterfaceVariableCreator,
            IPropagationExpectationFactory propagationExpectationFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IGlobalTreeFactory globalTreeFactory)
        {
            // Throws ArgumentNullException naming the first missing dependency, checked in this
            // order, before any field is assigned.
            if (failsafeCodedProtectionFactory == null) { throw new ArgumentNullException("failsafeCodedProtectionFactory"); }
            if (identifierMappingFactory == null) { throw new ArgumentNullException("identifierMappingFactory"); }
            if (blockInterfaceVariableCreator == null) { throw new ArgumentNullException("blockInterfaceVariableCreator"); }
            if (propagationExpectationFactory == null) { throw new ArgumentNullException("propagationExpectationFactory"); }
            if (globalTreeFactory == null) { throw new ArgumentNullException("globalTreeFactory"); }
            // Assigned once here; the get-only properties cannot change afterwards.
            FailsafeCodedProtectionFactory = failsafeCodedProtectionFactory;
            PropagationExpectationFactory = propagationExpectationFactory;
            GlobalTreeFactory = globalTreeFactory;
            IdentifierMappingFactory = identifierMappingFactory;
            m_FomPackage = fomPackage;
            m_BlockInterfaceVariableCreator = blockInterfaceVariableCreator;
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        /// <summary>
        /// Backs tree protection creation, value converter creation and cache cleaning.
        /// </summary>
        private IFailsafeCodedProtectionFactory FailsafeCodedProtectionFactory { get; }

        /// <summary>
        /// Fügt eine Kopie des kodierter Baustein-Interface in die Session ein.
        /// </summary>
        /// <param name="codedBlock">Interface zu diesem Block wird kodiert.</param>
        /// <param name="interfaceEditSession">Editierbares Interface des Programmable Eveloppes.</param>
        /// <remarks>
        /// Aufwendig.
        /// </remarks>
        public void ProtectInterface(IFCodedBlock codedBlock, ICompileInterfaceEditSession interfaceEditSession)
        {
            // Works on the given session; nothing is returned.
            m_BlockInterfaceVariableCreator.ProtectInterface(codedBlock, interfaceEditSession);
        }

        /// <summary>
        /// These three get-only properties are set only by the constructor and are exposed so
        /// callers, such as the forwarding component, can reach the factories directly.
        /// </summary>
        public IIdentifierMappingFactory IdentifierMappingFactory { get; }
        public IGlobalTreeFactory GlobalTreeFactory { get; }
        public IPropagationExpectationFactory PropagationExpectationFactory { get; }

        /// <summary>
        /// Forwarded unchanged to the block interface variable creator.
        /// </summary>
        public void InitializePreCodedVariable(long plainValue, ICompileInterfaceMember codedDataMember)
        {
            m_BlockInterfaceVariableCreator.InitializePreCodedVariable(plainValue, codedDataMember);
        }

        /// <summary>
        /// The progress feedback is passed through; this class adds no state to the returned
        /// protection.
        /// </summary>
        public ICodedTreeProtection CreateCodedTreeProtection(ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            return FailsafeCodedProtectionFactory.CreateCodedTreeProtection(codedTree, progressFeedback);
        }

        public Plus.CodedProtection.Interface.ICodedProtectionValueConverter CreateValueConverter(TypeClass targetType)
        {
            return FailsafeCodedProtectionFactory.CreateValueConverter(targetType);
        }

        /// <summary>
        /// Gibt eine Fom zurück, die die Fom für das kodieren des Failsafe-Plugin enthält.
        /// </summary>
        /// <remarks>
        /// Dieses Fom wird für das Konvertieren benötigt.
        /// </remarks>
        public IFomPackage CreateCodedProtectionFomPackage()
        {
            // Returns the package given to the constructor, the same instance on every call;
            // nothing is created here.
            return m_FomPackage;
        }
        #region IFCompileNotifications implementation

        /// <summary>
        /// Cleaning before the compile discards anything cached since the previous run, including
        /// entries created outside a compile.
        /// </summary>
        public void NotifyBeforeSafetyCompile(IFCpu fCpu)
        {
            Cleanup();

        }
        #region IFCompileNotifications implementation

        /// <summary>
        /// Cleaning again after the compile empties the caches right after the run.
        /// </summary>
        public void NotifyAfterSafetyCompile(IFCpu fCpu)
        {
            Cleanup();

        }
        #endregion

        /// <summary>
        /// Cleans the supplement cache first; if that call throws, the coded protection factory's
        /// cache stays uncleaned.
        /// </summary>
        private void Cleanup()
        {
            m_SupplementCachingFailsafeObjectFactory.CleanCache();
            FailsafeCodedProtectionFactory.CleanCache();
        }
        #endregion
    }
}
