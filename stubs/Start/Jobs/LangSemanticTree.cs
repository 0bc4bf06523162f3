// Jobs of the PLC languages' semantic tree (036's Lang.Symbols, part of the group LangGroup): the tree of a controller target's
// software target as 036's semantic tree factory DLC ("Lang.Symbols.SemanticModel.SemanticTreeFactory", the id 011, 021 and the
// others load it by) builds it from the declaration data providers (009's blocks, 010's block interface members), and names
// linked in it by 036's symbol factory ("Lang.Symbols.SemanticModel.SymbolFactory") as 021's symbol lookup and 011's new data
// type dialog link them. The target's software target is found as 036's DomainEntityAccess finds it: 040's core-to-domain-object
// support asks the framework's domain entity id factory for the id that 040's software target provider knows it by.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using LangGroup::Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using LangGroup::Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using LangGroup::Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using LangGroup::Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Automation.DomainModel;
using Start.Entries;

namespace Start.Jobs
{
    static class LangSemanticTree
    {
        /// <summary>The business logic service of block interfaces, served by 010's block interface factory.</summary>
        const string BlockInterfaceService = "BlockInterface.Factory";

        [Job("semantic-tree", "KINDNUMBER=NAME,... [NAMESPACE/]NAME... - makes the blocks as block-find does, each with 010's block interface, and asks 036's semantic tree factory DLC for the tree of the target's "
            + "software target: the program scope's declarations (name, kind); then links each NAME, seen from NAMESPACE (dotted), through 036's symbol factory with the kinds "
            + "021's symbol lookup accepts (the declaration found, ambiguous or not found), and checks it as a new named value type's name with the tree as 011's new data type "
            + "control does (036's name constraint validator: the name taken twice in the program's scope is ambiguous); the target is deleted again at the end")]
        static string SemanticTree(string[] args)
        {
            if (args.Length < 1)
            {
                throw new ArgumentException("usage: semantic-tree KINDNUMBER=NAME,... [NAMESPACE/]NAME...");
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject target = LangBlocks.Controller(context);
            try
            {
                foreach (ICoreObject block in LangBlocks.Blocks(context, target, args[0]).GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>())
                {
                    // Its interface, as a block the program makes has one: 010's business logic, connected as ident-managers connects it.
                    int interfaceCookie = CoreContext.BusinessLogicCookie(BlockInterfaceService);
                    ((IBusinessLogicConnector)block).SetBusinessLogic(interfaceCookie, ((IBusinessLogicObjectFactory)Dlc.Load(BlockInterfaceService)).CreateBusinessLogicObject(block, interfaceCookie));
                }
                var factory = (ISemanticTreeFactory)Dlc.Load("Lang.Symbols.SemanticModel.SemanticTreeFactory");
                var symbols = (ISymbolFactory)Dlc.Load("Lang.Symbols.SemanticModel.SymbolFactory");
                LangGroup::Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget swTarget = DomainEntityAccess.Instance.TryGetSplSwTarget(target);
                if (swTarget == null)
                {
                    return "PLC_1: no software target (the domain object support gives none for the controller)";
                }
                ISemanticTree tree = factory.CreateSemanticTree(swTarget, false);
                IScope root = ((IScopeGivingDeclaration)tree.RootDeclaration).LocalScope;
                var lines = new List<string> { "program: " + string.Join(", ", root.GetDeclarations(LookupStrategy.Local).Select(d => $"{d.Name} ({d.Kind})")) };
                ISymbolLinker linker = symbols.CreateLinkerInstance(tree);
                ISymbolLinkerMatchCondition condition = symbols.CreateDeclarationKindMatchCondition(new List<DeclarationKind> { DeclarationKind.Block, DeclarationKind.Variable, DeclarationKind.Constant }, false);
                INameConstraintsValidator validator = ((INameConstraintFactory)Dlc.Load("Lang.Platform.Namespaces.NameConstraintFactory")).CreateValidatorInstance();
                foreach (string arg in args.Skip(1))
                {
                    string[] fields = arg.Split(new[] { '/' }, 2);
                    string name = fields[fields.Length - 1];
                    string[] space = fields.Length == 2 ? fields[0].Split('.') : new string[0];
                    var resolution = linker.LinkSymbol(space, name.Split('.'), condition);
                    string found = resolution.Declaration == null ? "not found"
                        : resolution.Declaration is IAmbiguousDeclaration ? "ambiguous"
                        : $"{resolution.Declaration.FullyQualifiedName} ({resolution.Declaration.Kind})" + (resolution.StructureParts.Count > 0 ? $", structure {string.Join(".", resolution.StructureParts)}" : string.Empty);
                    INameConstraintValidationResult check = validator.ValidateEntityNameWithNamespace(name, fields.Length == 2 ? fields[0] : string.Empty, tree);
                    lines.Add($"{arg}: {found}; as a new named value type's name: {(string.IsNullOrEmpty(check.ErrorDescription) ? "accepted" : $"refused ({check.Failure}): {check.ErrorDescription}")}");
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                context.DeleteObjects(new[] { target });
            }
        }
    }
}
