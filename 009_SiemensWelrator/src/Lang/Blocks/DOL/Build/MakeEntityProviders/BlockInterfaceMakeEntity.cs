/*
 * Represents a block's interface as a make entity and reports what that interface depends on. It
 * mirrors the body entity. Its Id is built once from the declaration's fully qualified name with
 * the BlockInterface kind. Compile-scope membership is asked on first request and cached, and
 * dependencies are recomputed on each read through BlockDependencyCollector.
 */
using System;

using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Type;

namespace Siemens.Welrator.Lang.Blocks.DOL.Build.MakeEntityProviders
{
    /// <summary>
    /// Shares its Id string with the body entity of the same declaration; only the Kind differs.
    /// </summary>
    internal class BlockInterfaceMakeEntity : IMakeSourceEntity
    {
        internal class DetailFingerprintNames
        {
            internal const string Info = "INFO";
            internal const string MemLayout = "MEM_LAYOUT";
            internal const string IfInfoExt = "IF_INFO_EXT";
            internal const string IfInfoInt = "IF_INFO_INT";
            internal const string ConstValues = "CONST_VALUES";
        }

        private IDeclaration m_Declaration;
        private readonly ISwTarget m_Target;
        private readonly ICompileScope m_CompileScope;
        /// <summary>
        /// Null until IsInCompileScope is first read, then holds the cached answer.
        /// </summary>
        private bool? m_IsInCompileScope;
        private INamedValueTypesServiceInternal m_NamedValueTypesService;

        public BlockInterfaceMakeEntity(string owner, IDeclaration declaration,
            ISwTarget target, ICompileScope compileScope, INamedValueTypesServiceInternal namedValueTypesService)
        {
            m_NamedValueTypesService = namedValueTypesService ?? throw new ArgumentNullException(nameof(namedValueTypesService));
            m_Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
            m_Target = target;
            m_CompileScope = compileScope;
            Id = CreateId(declaration);

            OriginalOwner = owner;
        }

        public MakeEntityId Id { get; }

        public MakeFingerprint ContentFingerprint => new MakeFingerprint();

        public string OriginalOwner { get; }

        public DetailFingerprintsCollection DetailFingerprints => new DetailFingerprintsCollection();

        /// <summary>
        /// Each read runs the symbol walk anew and returns a fresh collection.
        /// </summary>
        public MakeEntityDependencyCollection Dependencies => GetDependencies();

        public bool IsInCompileScope
        {
            get
            {
                if (m_IsInCompileScope == null)
                {
                    m_IsInCompileScope = m_CompileScope.IsInScope(m_Declaration);
                }
                return m_IsInCompileScope.Value;
            }
        }

        private MakeEntityDependencyCollection GetDependencies()
        {
            // ReadOrWrite is passed where the body passes Read; any symbol whose usage shares a
            // bit with it adds dependencies.
            var result = BlockDependencyCollector.GetDependencies(m_NamedValueTypesService,
                m_Declaration, SymbolUsageKind.ReadOrWrite);
            return result;
        }

        /// <summary>
        /// The BlockInterface kind keeps this Id distinct from the BlockBody Id built from the same
        /// name.
        /// </summary>
        private static MakeEntityId CreateId(IDeclaration declaration) =>
            new MakeEntityId
            {
                Id = declaration.FullyQualifiedName,
                Kind = TiaMakeItemKinds.BlockInterface
            };
    }
}
