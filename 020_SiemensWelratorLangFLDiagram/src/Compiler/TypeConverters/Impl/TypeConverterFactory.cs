/*
 * Creates the conversion helpers and the TOD pair calculator. Each method builds a new instance
 * per call, so no helper or its state is shared between callers.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl {
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    internal class TypeConverterFactory : ITypeConverterFactory {
        /// <summary>
        /// The dependency object is passed on as given. Unlike the implicit and explicit helpers
        /// below, the LAD helper takes no compiler or destination type.
        /// </summary>
        public ILADICImplicitConvertHelper GetNewLADICImplicitConvertHelper(IConvertHelperBaseDependency dependency) {
            return new LADICImplicitConvertHelper(dependency);
        }

        public IImplicitConvertHelper GetNewImplicitConvertHelper(IConvertHelperBaseDependency dependency, IPlusStatementCompiler compiler, TypeClass destTyp) {
            return new ImplicitConvertHelper(dependency, compiler, destTyp);
        }

        public IExplicitConvertHelper GetNewExplicitConvertHelper(IConvertHelperBaseDependency dependency, IPlusStatementCompiler compiler, TypeClass destTyp) {
            return new ExplicitConvertHelper(dependency, compiler, destTyp);
        }

        public ICallExpandImplicitConvertHelper GetNewCallExpandImplicitConvertHelper(IConvertHelperBaseDependency dependency) {
            return new CallExpandImplicitConvertHelper(dependency);
        }

        /// <summary>
        /// identInfo and identFactoryExtensions are bundled into a ConvertiblePairDependency, and
        /// pair is handed to the calculator alongside it.
        /// </summary>
        public ICalculateTODPair GetNewCalculateTODPair(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryExtensions, ITODPair pair) {
            return new CalculateTODPair(new ConvertiblePairDependency(identInfo, identFactoryExtensions), pair);
        }
    }
}
