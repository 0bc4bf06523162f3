/*
 * Acts as an attachable component that, on attach, registers the services the coded protection
 * needs, builds the coded-protection FOM package from lazy service lookups and obtains the real
 * implementation from the coded protection factory. Every public member afterwards only forwards
 * to that implementation, so none of them may be used before OnPostAttach has run. The compile
 * notifications are forwarded as well, and the end-of-compile notification also empties the string
 * factory.
 */
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.Package;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection
{
    internal class FailsafeCodedProtection
        : AbstractDlc, IFailsafeCodedProtection, ICoverVariableInitialize, IFCompileNotifications
    {
        /// <summary>
        /// Set only at the end of OnPostAttach; until then every forwarding member below throws a
        /// NullReferenceException.
        /// </summary>
        private IFailsafeCodedProtection m_Implementation;

        /// <summary>
        /// No code here creates an instance or sets state; all setup happens in OnPostAttach.
        /// </summary>
        private FailsafeCodedProtection()
        {
        }

        public void InitializePreCodedVariable(long plainValue, Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember codedDataMember)
        {
            m_Implementation.InitializePreCodedVariable(plainValue, codedDataMember);
        }

        #region IFcc implementation
        public Compiler.Plus.CodedProtection.TreeProtectors.GlobalData.IGlobalTreeFactory GlobalTreeFactory
        {
            get { return m_Implementation.GlobalTreeFactory; }
        }

        public Compiler.Plus.CodedProtection.Factory.IPropagationExpectationFactory PropagationExpectationFactory
        {
            get { return m_Implementation.PropagationExpectationFactory; }
        }

        public ICodedTreeProtection CreateCodedTreeProtection(Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree codedTree, Siemens.Welrator.Safety.Compiler.Interfaces.Feedback.IProgressFeedback progressFeedback)
        {
            return m_Implementation.CreateCodedTreeProtection(codedTree, progressFeedback);
        }

        public ICodedProtectionValueConverter CreateValueConverter(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass targetType)
        {
            return m_Implementation.CreateValueConverter(targetType);
        }

        public IFomPackage CreateCodedProtectionFomPackage()
        {
            return m_Implementation.CreateCodedProtectionFomPackage();
        }

        public void ProtectInterface(IFCodedBlock codedBlock, Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceEditSession interfaceEditSession)
        {
            m_Implementation.ProtectInterface(codedBlock, interfaceEditSession);
        }

        public Compiler.Plus.CodedProtection.IdentifierMapping.IIdentifierMappingFactory IdentifierMappingFactory
        {
            get { return m_Implementation.IdentifierMappingFactory; }
        }

        #endregion

        #region IFCompileNotifications implementation

        /// <summary>
        /// The field is typed as IFailsafeCodedProtection, so this cast requires the created
        /// implementation to also implement IFCompileNotifications, otherwise an
        /// InvalidCastException is thrown.
        /// </summary>
        public void NotifyBeforeSafetyCompile(IFCpu fCpu)
        {
            ((IFCompileNotifications)m_Implementation).NotifyBeforeSafetyCompile(fCpu);
        }

        public void NotifyAfterSafetyCompile(IFCpu fCpu)
        {
            ((IFCompileNotifications)m_Implementation).NotifyAfterSafetyCompile(fCpu);
            // Runs only after the implementation has handled the notification; the before-compile
            // path does not clear the string factory.
            Resolve<IStringFactory>().Clear();
        }
        #endregion
        
        protected override void OnPostAttach()

        {

            // Binds the service interfaces used below, some to entries from Dlcs and others to
            // concrete classes. These bindings must exist before any delegate handed to the
            // package is invoked and before the factory is resolved at the end of this method.
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);

            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<ICodeGenerator>(Dlcs.CodeGeneratorService);
            Register<IFailsafeBSignatureFactory, FailsafeBSignatureFactory>();
            Register<IFailsafeCodedProtectionFactory, FailsafeCodedProtectionFactory>();

            Register<ICompileCommonFactory, CompileCommonFactory>();
            Register<IStringFactory, StringFactory>();
            Register<Siemens.Automation.ObjectFrame.ICorePersistence>(Dlcs.CorePersistence);

            // Evaluated once at attach time; it is both handed to the package and used to pick the
            // qualifier identifier delegate.
            var isCreateSysLib = Siemens.Welrator.Safety.Interface.Utilities.CommonUtilities.IsInsideCreateSysLib(WorkingContext);

            // The code generator is resolved only when this delegate is called, not here.
            Func<Siemens.Welrator.Safety.Interface.Trees.Coded.Factory.IQualifierIdentifierFactory> createQualifierIdentifierFactoryDelegate =
                new Func<Siemens.Welrator.Safety.Interface.Trees.Coded.Factory.IQualifierIdentifierFactory>(() => { return Resolve<ICodeGenerator>().QualifierIdentifierFactory; });

            // Every service argument is a lambda, so each Resolve happens when the package calls
            // it, possibly long after attach. When isCreateSysLib is true the package receives a
            // delegate that returns null instead of the code generator's qualifier identifier
            // factory.
            var codedProtectionFomPackage = new FCodedProtectionFomPackage(
                () => { return Resolve<IStringFactory>(); },
                () => { return Resolve<ICompileCommonFactory>(); },
                () => { return Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus; },
                () => { return Resolve<IFailsafeDevSetting>(); },
                isCreateSysLib,
                isCreateSysLib ? new Func<Siemens.Welrator.Safety.Interface.Trees.Coded.Factory.IQualifierIdentifierFactory>(() => { return null; }) : createQualifierIdentifierFactoryDelegate,
                () => { return Resolve<IFailsafeBSignatureFactory>(); },
                () => { return Resolve<Siemens.Automation.ObjectFrame.ICorePersistence>(); }
);
            // The package is registered before the implementation is created, and the same
            // instance is passed to the factory on the next line.
            RegisterFomPackage(codedProtectionFomPackage);

            m_Implementation = Resolve<IFailsafeCodedProtectionFactory>().CreateFailsafeCodedProtectionImplementation(codedProtectionFomPackage);
        }
    }
}
