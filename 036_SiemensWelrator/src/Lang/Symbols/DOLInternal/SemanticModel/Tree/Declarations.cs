/*
 * Turns a data provider's declaration data into semantic tree declarations. TreeDeclaration.Create
 * picks the class from the data's kind. Blocks and data types are entities whose own scope is
 * filled from the tree's Content function the first time it is read. Namespace and program scopes
 * start empty and are filled through SemanticTree.Add. DeclarationKinds maps a general kind to the
 * kinds it covers; Create uses it here, and so do the symbol factory's match conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Block;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Tree
{
    /// <summary>A declaration of the semantic tree, as a data provider gave it.</summary>
    internal class TreeDeclaration : IDeclaration
    {
        public TreeDeclaration(string name, DeclarationKind kind, Guid providerId, string location, IScope parentScope)
        {
            Name = name;
            Kind = kind;
            DeclarationDataProviderId = providerId;
            Location = location;
            ParentScope = parentScope;
        }

        /// <summary>The declaration of the data's kind: a block or data type gives a scope of its content.</summary>
        internal static IDeclaration Create(SemanticTree tree, Guid providerId, DeclarationData data, Scope scope)
        {
            // Udt, Sdt, USER_DATA_TYPE and DataType become data types, and EntityDataBlock and
            // DataBlock become data blocks. Any other kind covered by Block (e.g. FunctionBlock,
            // IDataBlock) becomes a BlockDeclaration, and every remaining kind, such as a member,
            // becomes a plain declaration without a scope.
            switch (data.Kind)
            {
                case DeclarationKind.Udt:
                case DeclarationKind.Sdt:
                case DeclarationKind.USER_DATA_TYPE:
                case DeclarationKind.DataType:
                    return new DataTypeDeclaration(tree, data.Name, data.Kind, providerId, data.Location, scope);
                case DeclarationKind.EntityDataBlock:
                case DeclarationKind.DataBlock:
                    return new DataBlockDeclaration(tree, data.Name, data.Kind, providerId, data.Location, scope);
                default:
                    return DeclarationKinds.IsKindOf(data.Kind, DeclarationKind.Block)
                        ? new BlockDeclaration(tree, data.Name, data.Kind, providerId, data.Location, scope)
                        : new TreeDeclaration(data.Name, data.Kind, providerId, data.Location, scope);
            }
        }

        public string Name { get; }

        public string EntityName => Name;

        public string FullyQualifiedName
        {
            get
            {
                // The name is prefixed with the outer declarations' names, and the chain stops at
                // the program, whose empty name is left out. For an entity Motor added under
                // namespace "A.B": A gives "A", B gives "A.B", Motor gives "A.B.Motor", and a
                // member Speed of Motor gives "A.B.Motor.Speed".
                IDeclaration outer = ParentScope?.ScopeGivingDeclaration;
                return outer == null || outer is IProgramDeclaration ? Name : outer.FullyQualifiedName + "." + Name;
            }
        }

        public DeclarationKind Kind { get; }

        public Guid DeclarationDataProviderId { get; }

        public string Location { get; }

        /// <summary>
        /// Always empty for tree declarations: nothing here records the symbols that refer to a
        /// declaration.
        /// </summary>
        public IEnumerable<ISymbol> ReferencedBy => Enumerable.Empty<ISymbol>();

        public IScope ParentScope { get; }

        public override string ToString() => $"{FullyQualifiedName} ({Kind})";
    }

    /// <summary>An entity (block, data type) whose scope holds its content, read from the content providers when first used.</summary>
    internal class EntityDeclaration : TreeDeclaration, IScopeGivingDeclaration
    {
        public EntityDeclaration(SemanticTree tree, string name, DeclarationKind kind, Guid providerId, string location, IScope parentScope)
            : base(name, kind, providerId, location, parentScope)
        {
            // The fill function runs the first time the scope's declarations are read, so it reads
            // the Scope property only after this constructor has assigned it. Each content item
            // becomes a plain TreeDeclaration that keeps its content provider's id and has this
            // scope as its parent. The entity's scope has the entity's own parent scope around it,
            // so a parent lookup from a member climbs on to the namespace.
            Scope = new Scope(this, parentScope, () => tree.Content(tree.Target, this)
                .Select(c => (IDeclaration)new TreeDeclaration(c.Item2.Name, c.Item2.Kind, c.Item1, c.Item2.Location, Scope)).ToList());
        }

        internal Scope Scope { get; }

        public IScope LocalScope => Scope;
    }

    internal class BlockDeclaration : EntityDeclaration, IBlockDeclaration
    {
        public BlockDeclaration(SemanticTree tree, string name, DeclarationKind kind, Guid providerId, string location, IScope parentScope)
            : base(tree, name, kind, providerId, location, parentScope)
        {
        }
    }

    internal class DataBlockDeclaration : BlockDeclaration, IDataBlockDeclaration
    {
        public DataBlockDeclaration(SemanticTree tree, string name, DeclarationKind kind, Guid providerId, string location, IScope parentScope)
            : base(tree, name, kind, providerId, location, parentScope)
        {
        }
    }

    internal class DataTypeDeclaration : EntityDeclaration, IDataTypeDeclaration
    {
        public DataTypeDeclaration(SemanticTree tree, string name, DeclarationKind kind, Guid providerId, string location, IScope parentScope)
            : base(tree, name, kind, providerId, location, parentScope)
        {
        }
    }

    /// <summary>A namespace: its scope holds the namespaces and entities in it.</summary>
    internal class NamespaceDeclaration : TreeDeclaration, INamespaceDeclaration
    {
        public NamespaceDeclaration(SemanticTree tree, string name, IScope parentScope)
            : base(name, DeclarationKind.Namespace, Guid.Empty, null, parentScope)
        {
            // No fill function, so the scope counts as filled at once; SemanticTree.Add puts the
            // inner namespaces and entities in directly.
            Scope = new Scope(this, parentScope);
        }

        internal Scope Scope { get; }

        public IScope LocalScope => Scope;
    }

    /// <summary>The program of a software target, the tree's root.</summary>
    internal class ProgramDeclaration : TreeDeclaration, IProgramDeclaration
    {
        /// <summary>
        /// The program has an empty name, kind None and no parent scope; its scope is the root that
        /// Scope.Root climbs to.
        /// </summary>
        public ProgramDeclaration(SemanticTree tree)
            : base(string.Empty, DeclarationKind.None, Guid.Empty, null, null)
        {
            // SemanticTree sets Target before it builds the program declaration, so the target is
            // already set when it is read here.
            Target = tree.Target;
            Scope = new Scope(this, null);
        }

        public object Target { get; }

        internal Scope Scope { get; }

        public IScope LocalScope => Scope;
    }

    /// <summary>What a name resolves to where it stands for more than one declaration of one scope.</summary>
    internal class AmbiguousDeclaration : TreeDeclaration, IAmbiguousDeclaration
    {
        /// <summary>
        /// Candidates must hold at least one declaration: the name and parent scope come from the
        /// first of them.
        /// </summary>
        public AmbiguousDeclaration(IList<IDeclaration> candidates)
            : base(candidates[0].Name, DeclarationKind.Undefined, Guid.Empty, null, candidates[0].ParentScope)
        {
            Candidates = candidates;
        }

        public IList<IDeclaration> Candidates { get; }
    }

    /// <summary>Which declaration kinds a kind stands for, as the match conditions select them.</summary>
    internal static class DeclarationKinds
    {
        /// <summary>
        /// A wanted kind maps to the kinds it stands for. A kind that is no key here matches only
        /// itself, and the mapping goes one level only.
        /// </summary>
        private static readonly Dictionary<DeclarationKind, DeclarationKind[]> s_Covers = new Dictionary<DeclarationKind, DeclarationKind[]>
        {
            [DeclarationKind.Block] = new[] { DeclarationKind.CodeBlock, DeclarationKind.OrganizationBlock, DeclarationKind.Function, DeclarationKind.FunctionBlock, DeclarationKind.FUNCTION_BLOCK,
                DeclarationKind.DataBlock, DeclarationKind.IDataBlock, DeclarationKind.SourceDataBlock, DeclarationKind.DB_SOURCE_ENTITY, DeclarationKind.ModuleBlock, DeclarationKind.ModuleDrvDefBlock,
                DeclarationKind.EntityOrganizationBlock, DeclarationKind.EntityFunction, DeclarationKind.EntityFunctionBlock, DeclarationKind.EntityDataBlock, DeclarationKind.EntityClass, DeclarationKind.EntityInterface },
            [DeclarationKind.DataType] = new[] { DeclarationKind.Udt, DeclarationKind.USER_DATA_TYPE, DeclarationKind.Sdt },
            [DeclarationKind.Variable] = new[] { DeclarationKind.Member, DeclarationKind.VariableDeclaration, DeclarationKind.Tag },
            [DeclarationKind.Enum] = new[] { DeclarationKind.NamedValueType },
            [DeclarationKind.Enumerator] = new[] { DeclarationKind.NamedValue },
        };

        public static bool IsKindOf(DeclarationKind kind, DeclarationKind wanted)
        {
            // IsKindOf(FunctionBlock, Block) is true through Block's list, while IsKindOf(Block,
            // FunctionBlock) is false, since FunctionBlock is no key.
            return kind == wanted || (s_Covers.TryGetValue(wanted, out DeclarationKind[] covered) && covered.Contains(kind));
        }
    }
}
