/*
 * Checks symbol linking and name constraints on a semantic tree of block declarations. Two tests
 * go through the semantic-tree job, which takes comma-separated KindNumber=Name blocks and then
 * the names to link. The rest build the tree with Tree, which returns it together with a linker
 * and a match condition for blocks and variables. Linking takes a scope as namespace parts, plus
 * the name parts to find, and searches outward from that scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Infrastructure.DI.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Tree;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Start;
using Xunit;

namespace Tests
{
    public class LangSemanticTreeTests
    {
        /// <summary>
        /// Key under which Tree adds every declaration.
        /// </summary>
        static readonly Guid Blocks = new Guid("256E1960-4E24-4683-B45C-42199F207B31");

        [Fact]
        public void SemanticTreeJobLinksAndChecksNamesInTheTreeOfTheControllersBlocks()
        {
            // Two blocks named Motor make the name ambiguous, so it is refused as a new type name.
            // Plant/Pump links from scope Plant to the Pump in the program. Tank is found nowhere
            // and is free.
            Assert.Equal(new[]
            {
                "program: Motor (EntityFunctionBlock), Pump (EntityFunction), Motor (EntityDataBlock)",
                "Motor: ambiguous; as a new named value type's name: refused (Ambiguous): The name 'Motor' stands for more than one declaration of the program.",
                "Plant/Pump: Pump (EntityFunction); as a new named value type's name: accepted",
                "Tank: not found; as a new named value type's name: accepted",
            }, Host.Run("semantic-tree", "FB1=Motor,FC2=Pump,DB3=Motor", "Motor", "Plant/Pump", "Tank").Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void SemanticTreeJobLinksADottedNameThroughTheBlocksInterface()
        {
            // The blocks have 010's interface business logic, whose declaration data provider the tree asks for the block's members.
            Assert.EndsWith("Main_FB.x: Main_FB (EntityFunctionBlock), structure x; as a new named value type's name: accepted", Host.Run("semantic-tree", "FB1=Main_FB", "Main_FB.x"));
        }

        /// <summary>The tree of blocks as 009's provider gives them: Motor and Pump in the program, Motor again in Plant.Line, Valve in Plant.</summary>
        static (SemanticTree, ISymbolLinker, ISymbolLinkerMatchCondition) Tree(params (string Name, string Namespace, DeclarationKind Kind)[] extra)
        {
            // The delegate returns no declarations for any target and entity.
            var tree = new SemanticTree(null, (target, entity) => Enumerable.Empty<(Guid, DeclarationData)>());
            // An empty namespace is the program, and Plant.Line lies inside Plant. The extra
            // entries are appended after these four.
            var blocks = new[] { ("Motor", "", DeclarationKind.EntityFunctionBlock), ("Pump", "", DeclarationKind.EntityFunction),
                ("Motor", "Plant.Line", DeclarationKind.EntityDataBlock), ("Valve", "Plant", DeclarationKind.Udt) }.Concat(extra);
            int location = 0;
            foreach (var block in blocks)
            {
                // Each declaration gets its own location string: 1 for the first Motor, 2 for
                // Pump, and so on through extra.
                tree.Add(Blocks, new DeclarationData(block.Item1, block.Item2, block.Item3, (++location).ToString()));
            }
            var symbols = new SymbolFactory();
            // the kinds 021's symbol lookup accepts
            return (tree, symbols.CreateLinkerInstance(tree), symbols.CreateDeclarationKindMatchCondition(new List<DeclarationKind> { DeclarationKind.Block, DeclarationKind.Variable }, false));
        }

        [Fact]
        public void NameNotInItsScopeIsFoundInTheScopesAroundIt()
        {
            var (_, linker, blocks) = Tree();

            // Plant.Line holds no Pump, so the search widens to Plant and then to the program,
            // where Pump is found.
            IDeclaration pump = linker.LinkSymbol(new[] { "Plant", "Line" }, new[] { "Pump" }, blocks).Declaration;

            Assert.Equal(DeclarationKind.EntityFunction, pump.Kind);
            Assert.Equal("Pump", pump.FullyQualifiedName);
        }

        [Fact]
        public void NameInTwoScopesIsTheNearestOnesAndAQualifiedNameReachesTheOther()
        {
            var (_, linker, blocks) = Tree();

            // From Plant.Line the Motor in that scope wins. From Plant, which holds no Motor, the
            // program's Motor is found.
            Assert.Equal("Plant.Line.Motor", linker.LinkSymbol(new[] { "Plant", "Line" }, new[] { "Motor" }, blocks).Declaration.FullyQualifiedName);
            Assert.Equal("Motor", linker.LinkSymbol(new[] { "Plant" }, new[] { "Motor" }, blocks).Declaration.FullyQualifiedName);
            // Without a separate scope the parts are read as one qualified name. Plant.Line.Motor
            // resolves, and the leftover 'speed' is returned as a structure part.
            ISymbolResolution qualified = linker.LinkSymbol(new[] { "Plant", "Line", "Motor", "speed" }, blocks);
            Assert.Equal("Plant.Line.Motor", qualified.Declaration.FullyQualifiedName);
            Assert.Equal(new[] { "speed" }, qualified.StructureParts);
        }

        [Fact]
        public void NameNotFoundOrOfAKindTheConditionRefusesResolvesToNoDeclaration()
        {
            var (_, linker, blocks) = Tree();

            Assert.Null(linker.LinkSymbol(new[] { "Plant" }, new[] { "Tank" }, blocks).Declaration);
            // a data type and a namespace are not among the kinds the symbol lookup accepts
            Assert.Null(linker.LinkSymbol(new[] { "Plant" }, new[] { "Valve" }, blocks).Declaration);
            Assert.Null(linker.LinkSymbol(new[] { "Plant" }, blocks).Declaration);
        }

        [Fact]
        public void NameTakenTwiceInOneScopeIsAmbiguousAndRefusedAsANewNamedValueTypesName()
        {
            // 'motor' differs from Motor only in case, yet makes the name ambiguous in the program
            // scope, so names here compare without regard to case.
            var (tree, linker, blocks) = Tree(("motor", "", DeclarationKind.EntityDataBlock));
            INameConstraintsValidator validator = new NameConstraintFactoryBootstrap().CreateNameConstraintFactory().CreateValidatorInstance();

            Assert.IsAssignableFrom<IAmbiguousDeclaration>(linker.LinkSymbol(new string[0], new[] { "Motor" }, blocks).Declaration);
            Assert.Equal(NameConstraintFailure.Ambiguous, validator.ValidateEntityNameWithNamespace("Motor", string.Empty, tree).Failure);
            // Pump already names one declaration, yet the validator accepts it; only the ambiguous
            // name fails.
            Assert.Equal(NameConstraintFailure.None, validator.ValidateEntityNameWithNamespace("Pump", string.Empty, tree).Failure);
        }
    }
}
