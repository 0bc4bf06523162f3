/*
 * Chooses and builds the data-access object for an identifier wrapper during functional signature
 * calculation. The constructor registers an ordered list of predicate-and-constructor rules in a
 * CreationHandler. GetIdentDataAccess asks that handler for a result and stamps the caller's
 * compile-interface member on it. Rule targets receive the signature factory and an IsPlain flag
 * derived from that factory's type. Global-member accesses also share one lazily built
 * identification provider and get a plain or coded driver access-mode calculator, the coded one
 * built from the library know-how.
 */
using System.Linq;
using Siemens.Welrator.Safety.Common.ShellExternal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Factory for creation of IdentDataAccess depended on type of IdentWrapper
    /// decision logic is encapsulated in CreationHandler
    /// </summary>
    internal sealed class IdentDataAccessFactory : IIdentDataAccessFactory
    {
        /// <summary>
        /// Passed to every created access; it also decides plain versus coded and provides
        /// periphery accessors and diverse module bit addresses.
        /// </summary>
        private readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        /// <summary>
        /// Used only to build the coded driver access-mode calculator.
        /// </summary>
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        private CreationHandler<IIdentWrapper, IIdentDataAccess> m_CreationHandler;
        /// <summary>
        /// Built on first use by IdentificationAccessProvider and then shared by every
        /// global-member access this factory creates.
        /// </summary>
        private IDbIdentificationAccessProvider m_IdentificationAccessProvider;

        public IdentDataAccessFactory(IFunctionalSignatureBlFactory functionalSignatureBlFactory, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new System.ArgumentNullException("functionalSignatureBlFactory");
            }

            if (libraryKnowHowPlus == null)
            {
                throw new System.ArgumentNullException("libraryKnowHowPlus");
            }

            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            // Rules are registered once, here, so m_CreationHandler is non-null for every later
            // GetIdentDataAccess call.
            InitDecisionLogic();
        }

        public IIdentDataAccess GetIdentDataAccess(IIdentWrapper identWrapper, ICompileInterfaceMember compileInterfaceMember = null)
        {
            IIdentDataAccess identDataAccess;
            if (m_CreationHandler.TryCreateTarget(identWrapper, out identDataAccess))
            {
                // Set after creation, so omitting the argument stores null on the returned access.
                identDataAccess.CompileInterfaceMember = compileInterfaceMember;

                return identDataAccess;
            }

            throw new FunctionalSignatureException("Could not find appropriate IdentDataAccess for identwrapper " + identWrapper.VariableName);
        }

        private void InitDecisionLogic()
        {
            // Fourteen rules follow: specific wrapper types first, then IdentKind checks, then
            // operand type, and last a catch-all for any non-null wrapper.
            m_CreationHandler = new CreationHandler<IIdentWrapper, IIdentDataAccess>(10);

            // Both ILibBlockCallWrapper and, further down, ILibCallIdentWrapper map to
            // LibCallIdentDataAccess.
            m_CreationHandler.AddDecisionRule(predicate: identWrapper => identWrapper is ILibBlockCallWrapper,
                                              target: identWrapper => new LibCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ILibBlockCallWrapper)identWrapper, IsPlain));

            // Code-block calls get a user call access only if they are not system block calls;
            // IsAnyKindContaining runs only when the type test has passed.
            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper is ICodeBlockCallWrapper && !identWrapper.IsAnyKindContaining(IdentKind.SystemBlockCall)),
                                              target: identWrapper => new UserCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ICodeBlockCallWrapper)identWrapper, IsPlain));

            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper is ICalledInstanceInfo),
                                              target: identWrapper => new InstanceDBCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ICalledInstanceInfo)identWrapper, IsPlain));

            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper is ILibBlockIdentWrapper),
                                              target: identWrapper => new LibBlockIdentDataAccess(m_FunctionalSignatureBlFactory, (ILibBlockIdentWrapper)identWrapper, IsPlain));

            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper is ILibCallIdentWrapper),
                                              target: identWrapper => new LibCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ILibCallIdentWrapper)identWrapper, IsPlain));

            // The target casts to ICodeBlockCallWrapper, so any wrapper matched here must also
            // implement that interface.
            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper is IUserCallIdentWrapper),
                target: identWrapper => new UserCallIdentDataAccess(m_FunctionalSignatureBlFactory, (ICodeBlockCallWrapper)identWrapper, IsPlain));

            // CodedOnlyIdentDataAccess is the only target built without the IsPlain flag.
            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper is CodedOnlyIdentWrapper),
                                              target: identWrapper => new CodedOnlyIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper));

            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper.IsAnyKindContaining(IdentKind.DataBlock)),
                                              target: identWrapper => new DbBlockIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper.IsAnyKindContaining(IdentKind.InterfaceMember)),
                                              target: identWrapper => new InterfaceMemberIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

            // The periphery accessor is fetched again from the signature factory each time this
            // rule builds an access.
            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper.IsAnyKindContaining(IdentKind.I_O)),
                                              target: identWrapper => new SimpleAccessIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, GetPeripheryIdentificationAccessor(), IsPlain));

            // Each global-member access gets a new calculator chosen by IsPlain but shares the
            // single IdentificationAccessProvider.
            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper.IsAnyKindContaining(IdentKind.F_Local_global)),
                                              target: identWrapper => new GlobalMemberIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain, GetGlobalDriverAccessModeCalculator(IsPlain), IdentificationAccessProvider));

            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper.IsAnyKindContaining(IdentKind.Constant)),
                                              target: identWrapper => new ConstantIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

            // Labels are recognised by operand type TypeClass.Label rather than by IdentKind.
            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper.OperandType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Label),
                                              target: identWrapper => new LabelIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

            // Accepts any non-null wrapper and builds an UnknownIdentDataAccess for it.
            m_CreationHandler.AddDecisionRule(predicate: (identWrapper => identWrapper != null),
                                              target: identWrapper => new UnknownIdentDataAccess(m_FunctionalSignatureBlFactory, identWrapper, IsPlain));

        }

        /// <summary>
        /// The provider receives DiversifyFModule as a delegate, so diversification happens
        /// whenever the provider asks for a module, not when the provider is built.
        /// </summary>
        private IDbIdentificationAccessProvider IdentificationAccessProvider
        {
            get
            {
                if(m_IdentificationAccessProvider == null)
                {
                    m_IdentificationAccessProvider = new SystemDbIdentificationAccessProvider(new CodedIdentificationStartValues(), DiversifyFModule);
                }

                return m_IdentificationAccessProvider;
            }
        }

        /// <summary>
        /// Diversifies a single module: it gets the diverse bit-address usage of the module's CPU,
        /// passes a one-element array and returns the first result; ElementAt throws if Diversify
        /// yields nothing.
        /// </summary>
        private Interface.FOM.SafetyDiversity.IDiverseFModule DiversifyFModule(Interface.FOM.IFModule fModule)
        {
            var memoryUsage = m_FunctionalSignatureBlFactory.GetDiverseModuleBitAddresses(fModule.FCpu);

            return memoryUsage.Diversify(new[] { fModule }).ElementAt(0);
        }

        /// <summary>
        /// Plain factories get a calculator with no dependencies; coded ones need the library
        /// know-how.
        /// </summary>
        private IGlobalDriverAccessModeCalculator GetGlobalDriverAccessModeCalculator(bool isPlain)
        {
            if (isPlain)
            {
                return new GlobalDriverAccessModeCalculatorPlain();
            }
            else
            {
                return new GlobalDriverAccessModeCalculatorCoded(m_LibraryKnowHowPlus);
            }
        }

        private IPeripheryIdentificationAccessor GetPeripheryIdentificationAccessor()
        {
            return m_FunctionalSignatureBlFactory.GetPeripheryIdentificationAccessor();
        }

        /// <summary>
        /// Evaluated on each read, but the factory field is readonly, so the answer stays the same
        /// for this instance's life. It is true exactly when the factory implements
        /// IPlainFunctionalSignatureBlFactory.
        /// </summary>
        private bool IsPlain
        {
            get
            {
                return m_FunctionalSignatureBlFactory is IPlainFunctionalSignatureBlFactory;
            }
        }
    }
}
