/*
 * Creates the IValueCreator objects that fill parameters of coded-protection macros. Each public
 * method builds a new creator and passes it services resolved through AbstractFactory. Some
 * creators also receive the caller's interface member, flags, global data or B-signature.
 * RegisterServices maps the interface value factory, the coded protection value factory and the
 * identifier mapping factory to their implementations. ISupplementCachingFailsafeObjectFactory is
 * resolved as well but is not registered in this class. The D static-and-temp creator is composed
 * from a temp-D creator made by this same factory.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using IEvtalinbleValue = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IEvtalinbleValue;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Factory for value creators
    /// </summary>
    internal class ValueCreatorFactory : AbstractFactory, IValueCreatorFactory
    {
        #region interface IValueCreatorFactory
        /// <summary>
        /// Creates a coded protection rule for coded protection of local usage of BSignature
        /// </summary>
        /// <param name="compileInterfaceMember"></param>
        /// <returns>The factorised rule.</returns>
        public IValueCreator CreateBSigCorrStartValueCreator(ICompileInterfaceMember compileInterfaceMember)
        {            
            // Gets the interface value factory, the coded protection value factory, the identifier
            // mapping factory and the supplement caching factory; compileInterfaceMember is passed
            // on unchecked.
            return new BSigCorrStartValueCreator(  compileInterfaceMember,
                                                   Resolve< IInterfaceValueFactory>(),
                                                   Resolve<ICodedProtectionValueFactory>(),
                                                   IdentifierMappingFactory,
                                                   Resolve< ISupplementCachingFailsafeObjectFactory>());
        }

        /// <summary>
        /// Unlike the other start creators, this one receives no supplement caching factory.
        /// Instead it gets the onlyBLast and dynamize flags, both passed through unchanged.
        /// </summary>
        public IValueCreator CreateBSigCorrStartValueCreatorWithBLastOnly(ICompileInterfaceMember compileInterfaceMember,
                                                                          bool onlyBLast,
                                                                          bool dynamize)
        {
            return new BSigCorrStartValueCreatorWithBLastOnly(compileInterfaceMember,
                                                   Resolve<IInterfaceValueFactory>(),
                                                   Resolve<ICodedProtectionValueFactory>(),
                                                   IdentifierMappingFactory,
                                                   onlyBLast,
                                                   dynamize);
        }

        /// <summary>
        /// Takes the same dependencies as CreateBSigCorrStartValueCreator; only the creator type
        /// differs.
        /// </summary>
        public IValueCreator CreateBSigCorrStartValueWithZeroBTempCreator(ICompileInterfaceMember compileInterfaceMember)
        {
            return new BSigCorrStartValueWithZeroBTempCreator(compileInterfaceMember,                                                      
                                                              Resolve<IInterfaceValueFactory>(),
                                                              Resolve<ICodedProtectionValueFactory>(),
                                                              IdentifierMappingFactory,
                                                              Resolve<ISupplementCachingFailsafeObjectFactory>());
        }

        /// <summary>
        /// Creates a coded protection rule for coded protection of local usage of BSignature.
        /// </summary>
        /// <param name="compileInterfaceMember"></param>
        /// <returns>The factorised rule.</returns>
        public IValueCreator CreateBSigCorrEndValueCreator(ICompileInterfaceMember compileInterfaceMember)
        {
            // Needs no supplement caching factory, only the interface member and three resolved
            // services.
            return new BSigCorrEndValueCreator(compileInterfaceMember,
                                                Resolve<IInterfaceValueFactory>(),
                                                Resolve<ICodedProtectionValueFactory>(), IdentifierMappingFactory);
        }


        /// <summary>
        /// TrCheckAndPropagationCorrection wires its OpTrAdd macro with this creator; it needs only
        /// the interface value factory and the supplement caching factory.
        /// </summary>
        public IValueCreator CreateTracerCheckValueCreator()
        {
            return new TracerCheckValueCreator(Resolve<IInterfaceValueFactory>(),Resolve<ISupplementCachingFailsafeObjectFactory>()); 
        }

        /// <summary>
        /// Used both directly and as an inner part of the D static-and-temp creator below.
        /// </summary>
        public IValueCreator CreateTempDValueCreator()
        {
            return new TempDValueCreator(Resolve<IInterfaceValueFactory>(), 
                                         Resolve<ICodedProtectionValueFactory>(),
                                         IdentifierMappingFactory,
                                         Resolve<ISupplementCachingFailsafeObjectFactory>());
        }

        /// <summary>
        /// Each call builds its own inner TempDValueCreator through CreateTempDValueCreator, so no
        /// temp-D creator is shared between two results. DIncCalculation and DTempReInit both wire
        /// their macros with this creator.
        /// </summary>
        public IValueCreator CreateDStaticAndTempValueCreator()
        {
            return new DStaticAndTempValueCreator(Resolve<IInterfaceValueFactory>(),
                                                  Resolve<ICodedProtectionValueFactory>(),
                                                  IdentifierMappingFactory,
                                                  Resolve<ISupplementCachingFailsafeObjectFactory>(),
                                                  CreateTempDValueCreator());
        }

        /// <summary>
        /// globalData and bsignature reach the creator as given; no null check is done here.
        /// </summary>
        public IValueCreator CreateGlobalDataReadOnlyValueCreator(IEvtalinbleValue globalData,IBSignature bsignature)
        {
            return new GlobalDataReadOnlyValueCreator(globalData,
                                                       Resolve<IInterfaceValueFactory>(),
                                                       Resolve<ICodedProtectionValueFactory>(),
                                                       IdentifierMappingFactory, bsignature);
        }

        #endregion

        #region public
        /// <summary>
        /// Creates a value creator factory for coded protection
        /// </summary>
        /// <param name="serviceContainer"></param>
        public ValueCreatorFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        #endregion

        #region AbstractFactory
        /// <summary>
        /// Registers the used services
        /// </summary>
        protected override void RegisterServices()
        {
            // These registrations are what the Resolve calls above depend on, so each resolved
            // interface needs an entry here or elsewhere in the container.
            Register<IInterfaceValueFactory, InterfaceValueFactory>();
            Register<ICodedProtectionValueFactory, CodedProtectionValueFactory>();
            // The implementation is written with a qualified name because the simple name
            // IdentifierMappingFactory would resolve to this class's private property of that
            // name.
            Register<IIdentifierMappingFactory, Compiler.Plus.CodedProtection.Factory.IdentifierMappingFactory>();
        }
        #endregion
        #region private
        /// <summary>
        /// Factory for the identifier mapping
        /// </summary>
        /// <returns>The factory for <see cref="IIdentifierMappingTarget"/>.</returns>
        private IIdentifierMappingFactory IdentifierMappingFactory
        {
            get
            {
                // Resolves again on every access instead of caching the result in a field, so each
                // creator call performs its own lookup.
                return Resolve<IIdentifierMappingFactory>();
            }
        }
        #endregion
    }
}
