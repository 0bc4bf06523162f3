/*
 * Builds the auto-completion contributors and two supporting collections. DefaultContributors
 * hands out a new contributor on every property access, most of them paired with a strategy object
 * that creates their solutions. Every contributor derives from ContributorBase: SetContext wraps
 * the raw context collection in AutoCompletionOptions, and each text Filter call is parsed into an
 * AutoCompletionInput and passed to the typed Filter. A contributor's IsResponsible decides from
 * the SearchKind flags of the context whether it applies. Its Filter stores a solution collection
 * in Solutions and returns true only on success. Context is null until SetContext runs, so
 * IsResponsible and Filter depend on it having been called first. InstructionCollection flattens
 * instruction-set trees into library element accesses, and PinTypeCollection is an
 * insertion-ordered list of types with lookups by type class and name.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Block.Compiler.Internal;
    using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
    using Siemens.Welrator.Lang.Types;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Properties;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.NamedValueTypes;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface.SymbolInformation;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Each property getter builds a new object on every access, so two reads of the same property
    /// never return the same instance, and no state is shared between the contributors they return.
    /// </summary>
    public static class DefaultContributors
    {
        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all possible variables of a block interface.
        /// </summary>
        public static ISolutionContributor BlockInterface
        {
            // Unlike the other properties, construction is handed to
            // InterfaceContributorAccess.Create instead of being done inline here.
            get { return InterfaceContributorAccess.Create(); }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers code block names and constants.
        /// </summary>
        public static ISolutionContributor CodeBlock
        {
            get
            {
                ISolutionCreatorStrategy codeblockspace = new CodeBlockNamespaceSolutionCreatorStrategy();

                // The contributor constructor throws on a null strategy, so pairing it here with a
                // freshly created strategy always satisfies that precondition.
                return new CodeBlockContributor(codeblockspace);
            }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all custom solutions (provided by the contributor <see cref="CustomContributor"/>)
        /// of the current context.
        /// </summary>
        public static ISolutionContributor CustomSolutions
        {
            get { return new CustomSolutionContributor(); }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all data blocks, constants and global tags.
        /// </summary>
        public static ISolutionContributor DataBlock
        {
            get
            {
                ISolutionCreatorStrategy datablockspace = new DataBlockNamespaceSolutionCreatorStrategy();

                return new DataBlockContributor(datablockspace);
            }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all IL keywords and operators.
        /// </summary>
        public static ISolutionContributor Keyword
        {
            get { return new KeywordContributor(); }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all IL labels of a block.
        /// </summary>
        public static ISolutionContributor Label
        {
            get { return new LabelContributor(); }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all available library elements (instructions and blocks).
        /// </summary>
        public static ISolutionContributor LibraryElement
        {
            get { return new LibraryElementContributor(); }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all IL keywords for method calls.
        /// </summary>
        public static ISolutionContributor MethodBlock
        {
            get { return new MethodBlockContributor(); }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all organization (OB) blocks and constants.
        /// </summary>
        public static ISolutionContributor OrganizationBlock
        {
            get
            {
                ISolutionCreatorStrategy obspace = new ObNamespaceSolutionCreatorStrategy();

                return new OrganizationBlockContributor(obspace);
            }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all system constants of a project.
        /// </summary>
        public static ISolutionContributor SymbolicConstant
        {
            get
            {
                ISolutionCreatorStrategy strategy = new ConstantNamespaceSolutionCreatorStrategy();

                return new SymbolicConstantContributor(strategy);
            }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all symbolic tags of a constroller by name.
        /// This contributor does not evaluate IL addresses, so use solution <see cref="TagByAddress"/> for that behaviour.
        /// </summary>
        public static ISolutionContributor TagByName
        {
            get
            {
                ISolutionCreatorStrategy tagstrategy = new TagByNameNamespaceSolutionCreatorStrategy();

                // Inside this getter, new TagByName names the contributor type of the same name,
                // not this property, so the getter does not call itself.
                return new TagByName(tagstrategy);
            }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all IL address tags of a controller.This contributor does not evaluate symbolic names, so
        /// use the solution <see cref="TagByName"/> for that behaviour.
        /// </summary>
        public static ISolutionContributor TagByAddress
        {
            // As with TagByName, this constructs the type named TagByAddress, not this property.
            get { return new TagByAddress(); }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all <see cref="IPinTypeCollection">element types</see> of the current context.This
        /// contributor relies on the <see cref="SearchKind.NamedValueType"/>.
        /// </summary>
        public static ISolutionContributor NamedValueType
        {
            get
            {
                ISolutionCreatorStrategy strategy = new NamedValueTypeSolutionCreatorStrategy();
                return new NamedValueTypeContributor(strategy);
            }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all variables of a block interface of the current context.This contributor relies
        /// on the <see cref="SearchKind.NamedValue"/>.
        /// </summary>
        public static ISolutionContributor NamedValue
        {
            get
            {
                ISolutionCreatorStrategy strategy = new NamedValueSolutionCreatorStrategy();
                return new NamedValueContributor(strategy);
            }
        }

        /// <summary>
        /// Returns a <see cref="ISolutionContributor"/> that considers all <see cref="IPinTypeCollection">element types</see> of the current context.This
        /// contributor relies on the <see cref="SearchKind.NamedValueTypeMatchingType"/>.
        /// </summary>
        public static ISolutionContributor MatchingType
        {
            get
            {
                ISolutionCreatorStrategy strategy = new MatchingTypeSolutionCreatorStrategy();

                // This reuses NamedValueTypeContributor, so MatchingType differs from
                // NamedValueType only in the strategy it passes in.
                return new NamedValueTypeContributor(strategy);
            }
        }
    }
}
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Represents a solution contributor handling context <see cref="SearchKind.CodeBlock"/>.
    /// </summary>
    internal class CodeBlockContributor : ContributorBase
    {
        /// <summary>
        /// Builds the solution collection for each accepted input; the constructor guarantees it is
        /// never null.
        /// </summary>
        private readonly ISolutionCreatorStrategy m_CodeBlockSolutionStrategy;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeBlockContributor"/> class with the object that creates the solutions.
        /// </summary>
        /// <param name="codeBlockSolutionStrategy">
        /// The class providing the actual solutions.
        /// </param>
        public CodeBlockContributor(ISolutionCreatorStrategy codeBlockSolutionStrategy)
        {
            if (codeBlockSolutionStrategy == null)
            {
                throw new ArgumentNullException("codeBlockSolutionStrategy");
            }

            m_CodeBlockSolutionStrategy = codeBlockSolutionStrategy;
        }

        /// <summary>
        /// Both conditions read Context, so this is meaningful only after SetContext has run; a
        /// missing controller target turns the contributor off even when the CodeBlock flag is set.
        /// </summary>
        protected override bool IsResponsible
        {
            get
            {
                if (!this.Context.Scope.HasFlag(SearchKind.CodeBlock))
                {
                    return false;
                }

                if (this.Context.ControllerTarget == null)
                {
                    return false;
                }

                return true;
            }
        }

        protected override bool Filter(AutoCompletionInput input)
        {
            // Absolute and local inputs are rejected before the strategy is asked, so the strategy
            // only ever sees symbolic, non-local input.
            if (input.Scope == InputScope.Absolute || input.Scope == InputScope.Local)
            {
                return false;
            }

            if (!input.Symbolic.IsValid)
            {
                return false;
            }

            // Only a null result counts as failure; a non-null but empty collection is still
            // stored and reported as success, unlike CustomSolutionContributor, which checks the
            // count.
            ISolutionCollection result = m_CodeBlockSolutionStrategy.CreateSolutionCollection(this.Context, input);
            if (result != null)
            {
                // On failure Solutions is left unchanged, so any earlier value survives a false
                // return.
                this.Solutions = result;
                return true;
            }

            return false;
        }
    }
}
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    /// <summary>
    /// Defines a contributor to the solution list which filters the identifier by a type. </summary>
    /// <remarks>
    /// This is the base class for all contributors taking care of the solutions of a certain language construct like named value types etc.
    /// </remarks>
    internal abstract class ContributorBase : SolutionContributorBase
    {
        /// <summary>
        /// Sealed, so every contributor gets the same wrapping; each call replaces Context with a
        /// new AutoCompletionOptions built from the given collection.
        /// </summary>
        protected sealed override void SetContext(NameObjectCollection context)
        {
            this.Context = new AutoCompletionOptions(context);
        }

        /// <summary>
        /// Sealed so derived classes only ever see parsed input; the text is parsed again on every
        /// call, and nothing is cached between calls.
        /// </summary>
        protected sealed override bool Filter(string text)
        {
            AutoCompletionInput input = AutoCompletionInput.Parse(text);

            return Filter(input);
        }

        /// <summary>
        /// Derived classes return true after assigning Solutions, and false when they have nothing
        /// to offer.
        /// </summary>
        protected abstract bool Filter(AutoCompletionInput input);

        /// <summary>
        /// Only SetContext assigns this, so it stays null until the first SetContext call.
        /// </summary>
        protected AutoCompletionOptions Context { get; private set; }
    }
}
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Represents a solution contributor handling context <see cref="SearchKind.CustomSolutions"/> which lists all available solutions
    /// of a certain type at the respective location using <see cref="ICustomSolutionContributor"/>.
    /// </summary>
    /// <remarks>
    /// This contributor is used via a built-in <see cref="IAutoCompletionTargetManager"/> implementation
    /// which also keeps track of the contributors.
    /// </remarks>
    internal class CustomSolutionContributor : ContributorBase
    {
        /// <summary>
        /// Requiring a non-null CustomSolutions list here lets Filter enumerate it without its own
        /// null check.
        /// </summary>
        protected override bool IsResponsible
        {
            get
            {
                if (!this.Context.Scope.HasFlag(SearchKind.CustomSolutions))
                {
                    return false;
                }

                if (this.Context.CustomSolutions == null)
                {
                    return false;
                }

                return true;
            }
        }

        protected override bool Filter(AutoCompletionInput input)
        {
            // The query is deferred; each matching entry is wrapped in a new CustomSolution when
            // the sort below enumerates it.
            IEnumerable<CustomSolution> solutions = from solution in this.Context.CustomSolutions
                                                    where MatchesInput(solution, input)
                                                    select new CustomSolution(solution);

            // The identity key selector is typed as ISolution so that
            // NaturalOrderSolutionComparer, which compares ISolution values, orders the wrapped
            // solutions; ToPEList then materializes the sorted result once.
            IList<ISolution> olist = solutions
                .OrderBy<CustomSolution, ISolution>(a => a, NaturalOrderSolutionComparer.Instance)
                .Cast<ISolution>()
                .ToPEList();

            // No match means false, and Solutions keeps whatever value it had before.
            if (olist.Count == 0)
            {
                return false;
            }

            this.Solutions = SolutionCollection.FromSolutions(olist);
            return true;
        }

        /// <summary>
        /// Entries without a name are always excluded, even in full-list mode. In FullList mode
        /// every named entry matches. Otherwise an entry matches when its own Matches accepts the
        /// text, or when the text starts with "_.". For example, the input "_.a" keeps every named
        /// entry, whether or not Matches("_.a") is true.
        /// </summary>
        private bool MatchesInput(IAutoCompletionCustomSolution solution, AutoCompletionInput input)
        {
            if (solution.Name == null)
            {
                return false;
            }

            if (this.Context.ListMode == AutoCompletionListMode.FullList)
            {
                return true;
            }

            return solution.Matches(input.Text) || input.Text.StartsWith("_.");
        }
    }
}
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Represents a solution contributor handling context <see cref="SearchKind.DataBlock"/>.
    /// </summary>
    internal class DataBlockContributor : ContributorBase
    {
        /// <summary>
        /// Produces the data block solutions for each accepted input; it is never null after
        /// construction.
        /// </summary>
        private readonly ISolutionCreatorStrategy m_DataBlockSolutionCreatorStrategy;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataBlockContributor"/> class with the object that creates the solutions.
        /// </summary>
        /// <param name="dataBlockSolutionCreatorStrategy">
        /// The class providing the actual solutions.
        /// </param>
        internal DataBlockContributor(ISolutionCreatorStrategy dataBlockSolutionCreatorStrategy)
        {
            if (dataBlockSolutionCreatorStrategy == null)
            {
                throw new ArgumentNullException("dataBlockSolutionCreatorStrategy");
            }

            m_DataBlockSolutionCreatorStrategy = dataBlockSolutionCreatorStrategy;
        }

        /// <summary>
        /// As with code blocks, the DataBlock flag alone is not enough; a controller target must
        /// also be present in the context.
        /// </summary>
        protected override bool IsResponsible
        {
            get
            {
                if (!this.Context.Scope.HasFlag(SearchKind.DataBlock))
                {
                    return false;
                }

                if (this.Context.ControllerTarget == null)
                {
                    return false;
                }

                return true;
            }
        }

        protected override bool Filter(AutoCompletionInput input)
        {
            // Absolute and local inputs go to other contributors; this one only handles symbolic,
            // non-local text.
            if (input.Scope == InputScope.Absolute || input.Scope == InputScope.Local)
            {
                return false;
            }

            if (!input.Symbolic.IsValid)
            {
                return false;
            }

            // A null collection means failure; an empty but non-null one is stored and counts as
            // success.
            ISolutionCollection result = m_DataBlockSolutionCreatorStrategy.CreateSolutionCollection(this.Context, input);
            if (result != null)
            {
                this.Solutions = result;
                return true;
            }

            return false;
        }
    }
}
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Interface;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Represents a solution contributor handling context <see cref="SearchKind.DataBlock"/>.
    /// </summary>
    internal class InterfaceContributor : ContributorBase
    {
        /// <summary>
        /// Exactly one of these three filters handles each Filter call, chosen by the shape of the
        /// last symbolic part and by the navigator's match.
        /// </summary>
        private readonly IInterfaceFilter m_MemberFilter;
        private readonly IInterfaceFilter m_DereferencedMemberFilter;
        private readonly IInterfaceFilter m_ArrayAccessFilter;

        public InterfaceContributor(
            IInterfaceFilter memberFilter,
            IInterfaceFilter dereferencedMemberFilter,
            IInterfaceFilter arrayAccessFilter)
        {
            if (memberFilter == null)
            {
                throw new ArgumentNullException("memberFilter");
            }

            if (dereferencedMemberFilter == null)
            {
                throw new ArgumentNullException("dereferencedMemberFilter");
            }

            if (arrayAccessFilter == null)
            {
                throw new ArgumentNullException("arrayAccessFilter");
            }

            m_MemberFilter = memberFilter;
            m_DereferencedMemberFilter = dereferencedMemberFilter;
            m_ArrayAccessFilter = arrayAccessFilter;
        }

        /// <summary>
        /// A scope is accepted when it carries Local or PlcTagByName. The data block check also
        /// requires Local, so a scope with DataBlock but without Local is not accepted. For
        /// example, DataBlock|Local is accepted, while DataBlock alone is not.
        /// </summary>
        protected override bool IsResponsible
        {
            get
            {
                if (IsDataBlockSearchKind(Context.Scope))
                {
                    return true;
                }

                if (IsStructuredTagSearchKind(Context.Scope))
                {
                    return true;
                }

                if (IsLocalSearchKind(Context.Scope))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sealed, so derived types cannot change the order in which filters are selected.
        /// </summary>
        protected sealed override bool Filter(AutoCompletionInput input)
        {
            if (!input.Symbolic.IsValid)
            {
                return false;
            }

            // Null means navigation ended in a scope that the current SearchKind flags do not
            // allow, or in an unrecognized scope.
            IInterfaceNavigator navigator = GetInterfaceNavigator(input);
            if (navigator == null)
            {
                return false;
            }

            IList<ISolution> solutions;
            // An array access in the last part takes priority over dereferencing; only when it is
            // not an array access does the match decide between the dereferenced and the plain
            // member filter.
            Part part = input.Symbolic.Parts.Last;
            if (part.IsArrayAccess)
            {
                solutions = m_ArrayAccessFilter.Filter(input, navigator, Context).ToPEList();
            }
            else if (navigator.Match?.IsDereferenced == true)
            {
                solutions = m_DereferencedMemberFilter.Filter(input, navigator, Context).ToPEList();
            }
            else
            {
                solutions = m_MemberFilter.Filter(input, navigator, Context).ToPEList();
            }

            // An empty filter result yields false and leaves Solutions untouched.
            if (solutions.Count == 0)
            {
                return false;
            }

            Solutions = SolutionCollection.FromSolutions(solutions);
            return true;
        }

        private static bool IsLocalSearchKind(SearchKind kind)
        {
            if (kind.HasFlag(SearchKind.Local))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both flags are required. For example, Scope = DataBlock returns false at the second
        /// check, and DataBlock|Local returns true.
        /// </summary>
        private static bool IsDataBlockSearchKind(SearchKind kind)
        {
            if (!kind.HasFlag(SearchKind.DataBlock))
            {
                return false;
            }

            if (!kind.HasFlag(SearchKind.Local))
            {
                return false;
            }

            return true;
        }

        private static bool IsStructuredTagSearchKind(SearchKind kind)
        {
            if (!kind.HasFlag(SearchKind.PlcTagByName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A new navigator is built on every call from the controller target, the reference block
        /// and the namespace of the starting scope. After navigating, the resulting scope must
        /// agree with the flags in Context.Scope. For example, if Navigate returns DataBlock while
        /// Scope lacks Local, IsDataBlockSearchKind fails and null is returned.
        /// </summary>
        private IInterfaceNavigator GetInterfaceNavigator(AutoCompletionInput input)
        {
            IInterfaceNavigator interfaceNavigator = new AutoCompletionInterfaceNavigator(
                Context.ControllerTarget,
                Context.ReferenceBlock,
                Context.NamespaceOfStartingScope());

            switch (interfaceNavigator.Navigate(input.Scope, input.Symbolic))
            {
                case NavigatorScope.Local:
                    if (!IsLocalSearchKind(Context.Scope))
                    {
                        return null;
                    }

                    break;
                case NavigatorScope.DataBlock:
                    if (!IsDataBlockSearchKind(Context.Scope))
                    {
                        return null;
                    }


                    break;
                case NavigatorScope.StructuredTag:
                    if (!IsStructuredTagSearchKind(Context.Scope))
                    {
                        return null;
                    }


                    break;

                // Any other navigator scope gets no completion from this contributor.
                default:
                    return null;
            }

            return interfaceNavigator;
        }
    }
}
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// An enumerable view over an instruction service; each enumeration walks the provider trees
    /// again, so results reflect the service at that moment and nothing is cached.
    /// </summary>
    internal class InstructionCollection : IEnumerable<ILibraryElementAccess>
    {
        public IInstructionService InstructionService { get; }

        public InstructionCollection(IInstructionService service)
        {
            InstructionService = service;
        }

        public IEnumerator<ILibraryElementAccess> GetEnumerator()
        {
            // The query is rebuilt on every call, so two enumerations may see different elements
            // if the service changed in between.
            return GetLibraryElements(InstructionService).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A null service yields an empty sequence. Otherwise the five providers are visited in the
        /// fixed order listed, their elements are concatenated in that order, and each element is
        /// wrapped in a new LibraryElementAccess.
        /// </summary>
        private static IEnumerable<ILibraryElementAccess> GetLibraryElements(IInstructionService service)
        {
            if (service == null)
            {
                return Enumerable.Empty<ILibraryElementAccess>();
            }

            IInstructionSetProvider[] providers =
            {
                service.BasicInstructions,
                service.ExtendedInstructions,
                service.Technology,
                service.Communication,
                service.OptionalPackages
            };

            return providers
                .SelectMany(GetLibraryElements)
                .Select(element => new LibraryElementAccess(element));
        }

        /// <summary>
        /// A null provider or a provider with no instruction set contributes nothing instead of
        /// failing the whole enumeration.
        /// </summary>
        private static IEnumerable<IGuiElementNode> GetLibraryElements(IInstructionSetProvider provider)
        {
            if (provider == null)
            {
                return Enumerable.Empty<IGuiElementNode>();
            }
            if (provider.InstructionSet == null)
            {
                return Enumerable.Empty<IGuiElementNode>();
            }


            return GetLibraryElements(provider.InstructionSet);
        }

        /// <summary>
        /// Walks every node of the tree, but only element nodes that pass IsAvailableLibInstruction
        /// reach the result; structure nodes are still descended into.
        /// </summary>
        private static IEnumerable<IGuiElementNode> GetLibraryElements(IEnumerable<IGuiNode> nodes)
        {
            return Recursive(nodes, GetChildren)
                .OfType<IGuiElementNode>()
                .Where(IsAvailableLibInstruction);
        }

        /// <summary>
        /// Keeps only non-null nodes that are not instructions and whose DisplayState is zero; a
        /// node with IsInstruction set is always dropped, whatever its display state.
        /// </summary>
        private static bool IsAvailableLibInstruction(IGuiElementNode node)
        {
            if (node == null)
            {
                return false;
            }

            if (node.IsInstruction)
            {
                return false;
            }

            if (node.DisplayState != 0)
            {
                return false;
            }

            return true;
        }

        private static IEnumerable<IGuiNode> GetChildren(IGuiNode node)
        {
            // Nodes that are not structure nodes, and structure nodes whose Children is null, both
            // yield an empty child sequence, so the walk stops there.
            return (node as IGuiStructureNode)?.Children ?? Enumerable.Empty<IGuiNode>();
        }

        /// <summary>
        /// Lazy depth-first, pre-order walk: each node is yielded before its descendants, and
        /// siblings keep their order. For example, A with children B and C, where B has child D,
        /// yields A, B, D, C. A null source yields nothing. Each level of depth nests another
        /// iterator, and the child relation must be acyclic for the walk to end.
        /// </summary>
        private static IEnumerable<T> Recursive<T>(IEnumerable<T> source, Func<T, IEnumerable<T>> children)
        {
            if (source == null)
            {
                yield break;
            }

            foreach (T element in source)
            {
                yield return element;

                foreach (T child in Recursive(children(element), children))
                {
                    yield return child;
                }
            }
        }
    }
}
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Represents an ordered list of named value types.
    /// </summary>
    internal class PinTypeCollection : IPinTypeCollection
    {
        /// <summary>
        /// Keeps types in insertion order and does not remove duplicates; adding the same type
        /// twice stores it twice.
        /// </summary>
        private readonly List<ISplSwType> m_PinTypes = new List<ISplSwType>();

        #region Implementation of IEnumerable

        public int Count
        {
            get { return m_PinTypes.Count; }
        }

        #endregion

        #region Implementation of ISplTypeCollectionBase

        /// <summary>
        /// The params overloads forward to the enumerable overloads; an explicit null array passes
        /// through AsEnumerable unchanged, so the enumerable overload throws ArgumentNullException.
        /// </summary>
        public void AddTypes(params ISplSwType[] types)
        {
            AddTypes(types.AsEnumerable());
        }

        public void AddTypes(params TypeClass[] types)
        {
            AddTypes(types.AsEnumerable());
        }

        public void AddTypes(IEnumerable<ISplSwType> types)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }

            m_PinTypes.AddRange(types);
        }

        /// <summary>
        /// Each TypeClass becomes a wrapper type created by the compatibility factory, with 0 and
        /// the TypeClass's ToString() text as its name. AddRange enumerates the projection at once,
        /// so the factory runs during this call, not later.
        /// </summary>
        public void AddTypes(IEnumerable<TypeClass> types)
        {
            if (types == null)
            {
                throw new ArgumentNullException("types");
            }

            AddTypes(types.Select(type => Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(type, 0, type.ToString())));
        }

        public void Clear()
        {
            m_PinTypes.Clear();
        }

        public bool Contains(ISplSwType type)
        {
            return Contains(type, EqualityComparer<string>.Default);
        }

        /// <summary>
        /// A null comparer falls back to the default ordinal, case-sensitive string comparison. A
        /// stored type matches only if both its TypeClass and its name agree. For example, "Int"
        /// and "INT" with the same class match under StringComparer.OrdinalIgnoreCase but not under
        /// the default comparer.
        /// </summary>
        public bool Contains(ISplSwType type, IEqualityComparer<string> comparer)
        {
            if (comparer == null)
            {
                comparer = EqualityComparer<string>.Default;
            }

            return m_PinTypes.Any(pinType => pinType.TypeClass == type.TypeClass
                                             && comparer.Equals(pinType.Name, type.Name));
        }

        /// <summary>
        /// Compares type classes only and ignores names, so any stored type of that class counts as
        /// a match.
        /// </summary>
        public bool Contains(TypeClass type)
        {
            return m_PinTypes.Select(pinType => pinType.TypeClass).Contains(type);
        }

        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<ISplSwType> GetEnumerator()
        {
            // Returns the list's own enumerator, so adding types or calling Clear while an
            // enumeration is in progress makes the next MoveNext throw InvalidOperationException.
            return m_PinTypes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
