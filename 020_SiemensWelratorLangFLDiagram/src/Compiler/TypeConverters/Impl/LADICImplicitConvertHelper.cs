/*
 * Specializes the implicit conversion helper for LAD. Its temporaries come from the temp ident
 * provider in virtual-native mode, and it stores a result as a MOVE_ of the flag onto itself. It
 * excludes structured destination types from conversion, except STRING and WSTRING.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl {
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    internal class LADICImplicitConvertHelper : ICImplicitConvertHelperBase, ILADICImplicitConvertHelper {
        public LADICImplicitConvertHelper(IConvertHelperBaseDependency dependency) : base(dependency) {
            // This is switched on at construction, so every temporary this helper requests uses
            // virtual natives.
            this.m_CompilerTempIdentProvider.UseVirtualNatives = true;
        }

        public ICompilerTempIdentProvider CompilerTempIdentProvider {
            get {
                return this.m_CompilerTempIdentProvider;
            }
        }

        protected override void GenerateAndStore(IList<IPlusStatement> convertStatements, IIdent flag, IInstructionGenerator generator) {
            convertStatements.Add(generator.Generates(PlusOperator.MOVE_, flag, flag));
        }

        /// <summary>
        /// This can only clear mustConvert, never set it. For example, true with a structured basis
        /// type gives false, while true with STRING or WSTRING stays true.
        /// </summary>
        protected override bool CheckDisallowedConvertsOfStructuredTypes(TypeClass basisDestType, bool mustConvert) {
            switch(basisDestType) {
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                    break;
                default:
                    mustConvert &= !this.IdentInfo.IsStructuredType(basisDestType);
                    break;
            }
            return mustConvert;
        }
    }
}
