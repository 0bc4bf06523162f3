/*
 * Turns textual open-block arguments into an OpenBlockContext, then asks the editor to select and
 * open the resolved block. Execute first rewrites a dotted called-block path into containing and
 * called parts. ResolveContext then fills the context in order: controller target, then containing
 * block, then the optional program-status flag. The containing block comes from an explicit name
 * when one is given, resolved either as a single block or as a data block followed by nested UDT
 * members. With no name, it comes from a cross-reference usage search. Derived classes extend
 * ResolveContext and may narrow the accepted language families, and each failure surfaces as an
 * OpenBlockError in the result.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    using Automation.Basics.Extensions;
    using Automation.ObjectFrame.Extensions;
    using Blocks.DOLInternal.Utilities;
    using CrossReference.DOLExternal;
    using IdentManager.DOLExternal.Ident;
    using Model.Blocks;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Types.DOLExternal.TypeSystem;
    using PlcLanguages.Utilities;

    /// <summary>
    /// Shared base for the open-block handlers. Subclasses call base.ResolveContext first and build
    /// on the context it returns; any step that fails returns null with the error set.
    /// </summary>
    internal abstract class OpenBlockBase : IOpenBlock
    {
        /// <summary>
        /// Receives the fully resolved context in Execute; its boolean answer decides between
        /// success and ContainingBlockNotOpenable.
        /// </summary>
        private readonly IContextActions m_ContextActions;
        /// <summary>
        /// Supplies the member tree walked when the containing block is given as a path through
        /// data block members.
        /// </summary>
        private readonly IMemberContainerProvider m_MemberContainerProvider;
        /// <summary>
        /// May be null; when it is, both usage-based resolution paths return failure instead of
        /// throwing.
        /// </summary>
        private readonly IUsageLookup m_UsageLookup;

        /// <summary>
        /// Inside a quoted run the separator character is kept as part of the name rather than
        /// splitting it.
        /// </summary>
        protected const char EscapeChar = '"';
        protected const char SeparatorChar = '.';

        protected OpenBlockBase(
            IControllerTargetLookup controllerTargetLookup,
            IBlockLookup blockLookup,
            IIdentLookup identLookup,
            IContextActions contextActions,
            IMemberContainerProvider memberContainerProvider,
            IUsageLookup usageLookup)
        {
            // Every dependency except the usage lookup is required and checked here.
            this.ControllerTargetLookup = controllerTargetLookup ?? throw new ArgumentNullException(nameof(controllerTargetLookup));
            this.BlockLookup = blockLookup ?? throw new ArgumentNullException(nameof(blockLookup));
            this.IdentLookup = identLookup ?? throw new ArgumentNullException(nameof(identLookup));
            this.m_ContextActions = contextActions ?? throw new ArgumentNullException(nameof(contextActions));
            this.m_MemberContainerProvider = memberContainerProvider ?? throw new ArgumentNullException(nameof(memberContainerProvider));
            // Stored without a null check, since a handler may construct the base with no usage
            // lookup.
            this.m_UsageLookup = usageLookup;
        }

        protected IControllerTargetLookup ControllerTargetLookup { get; }

        protected IBlockLookup BlockLookup { get; }

        protected IIdentLookup IdentLookup { get; }

        /// <summary>
        /// Argument adjustment mutates the caller's arguments object before resolution, so base and
        /// subclass resolution both see a dotted CalledBlock in its split form. The editor is asked
        /// to open the block only after every resolution step has succeeded.
        /// </summary>
        public OpenBlockResult Execute(OpenBlockArguments arguments)
        {
            AdjustContainingBlockArgument(arguments);

            var context = this.ResolveContext(arguments, out var error);

            if (error != OpenBlockError.None)
            {
                return OpenBlockResult.Failure(error);
            }

            if (!this.m_ContextActions.SelectAndOpenBlock(context))
            {
                return OpenBlockResult.Failure(OpenBlockError.ContainingBlockNotOpenable);
            }

            return OpenBlockResult.Success(context);
        }

        /// <summary>
        /// Order matters: every containing-block lookup reads context.ControllerTarget, so the
        /// target is resolved first. Returns null whenever error is set to something other than
        /// None.
        /// </summary>
        protected virtual OpenBlockContext ResolveContext(OpenBlockArguments arguments, out OpenBlockError error)
        {
            var context = new OpenBlockContext();

            if (!this.TryResolveControllerTarget(arguments, context, out error))
            {
                return null;
            }

            if (!this.TryResolveContainingBlock(arguments, context, out error))
            {
                return null;
            }

            // SuppressProgramStatus arrives as text. bool.Parse accepts only true or false,
            // ignoring case and surrounding whitespace, and throws FormatException on anything
            // else.
            if (arguments.SuppressProgramStatus is { } suppress)
            {
                context.SuppressProgramStatus = bool.Parse(suppress);
            }

            return context;
        }

        /// <summary>
        /// Language families the containing block may have. They are checked only for blocks named
        /// through ContainingBlock, not for blocks found by usage search.
        /// </summary>
        protected virtual IEnumerable<Blocks.DOLInternal.Utilities.ProgrammingLanguageFamily> SupportedBlockLanguageFamilies
        {
            get
            {
                yield return Blocks.DOLInternal.Utilities.ProgrammingLanguageFamily.LAD;
                yield return Blocks.DOLInternal.Utilities.ProgrammingLanguageFamily.FBD;
                yield return Blocks.DOLInternal.Utilities.ProgrammingLanguageFamily.STL;
            }
        }

        private bool TryResolveControllerTarget(OpenBlockArguments arguments, OpenBlockContext context, out OpenBlockError error)
        {
            // Null and empty both count as missing; a name the lookup cannot find is reported as a
            // separate error.
            if (string.IsNullOrEmpty(arguments.ControllerTarget))
            {
                return TryGetResult.Failure(OpenBlockError.ControllerTargetMissing, out error);
            }

            var controllerTarget = this.ControllerTargetLookup.FindControllerTargetByName(arguments.ControllerTarget);

            if (controllerTarget is null)
            {
                return TryGetResult.Failure(OpenBlockError.ControllerTargetNotResolvable, out error);
            }

            context.ControllerTarget = controllerTarget;

            return TryGetResult.Success(OpenBlockError.None, out error);
        }

        private bool TryResolveContainingBlock(OpenBlockArguments arguments, OpenBlockContext context, out OpenBlockError error)
        {
            // Without a ContainingBlock exactly one usage search runs, because one branch needs a
            // non-null Operand and the other a null one. The method succeeds only if that search
            // finds a block.
            if (string.IsNullOrEmpty(arguments.ContainingBlock))
            {
                if (ShouldTryResolveBlockByGlobalWritingAccess(arguments, context))
                {
                    if (!this.TryResolveBlockByGlobalWritingAccess(arguments, context))
                    {
                        return TryGetResult.Failure(OpenBlockError.WriteAccessNotResolvable, out error);
                    }
                }
                else if (ShouldTryResolveBlockByInstanceDB(arguments, context))
                {
                    if (!this.TryResolveBlockByInstanceDB(arguments, context))
                    {
                        return TryGetResult.Failure(OpenBlockError.InstanceDBNotResolvable, out error);
                    }
                }

                return TryGetResult.Success(OpenBlockError.None, out error);
            }

            // One token names a block directly; several name a data block followed by member names
            // inside it.
            var tokens = ContainingBlock.Tokenize(arguments.ContainingBlock);

            if (tokens.Length == 0)
            {
                return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
            }

            var result = tokens.Length == 1
                ? this.TryResolveContainingBlockBySingleToken(tokens[0], context, out error)
                : this.TryResolveContainingBlockByMultipleTokens(tokens, context, out error);

            if (!result)
            {
                return false;
            }

            // The check runs on context.Block. For a data block resolved through its OfType and
            // OfNumber, that is the block it resolved to, not the data block itself.
            if (!this.SupportedBlockLanguageFamilies.Contains(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion.ToBlockHandlingLanguage(context.Block.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage).GetFamily()))
            {
                error = OpenBlockError.ContainingBlockHasUnsupportedLanguage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits a dotted called-block path so that the last segment becomes CalledBlock and the
        /// one before it ContainingBlock. Any ContainingBlock already given is overwritten, and
        /// earlier segments are dropped. For example, A.B.C gives ContainingBlock B and CalledBlock
        /// C, while a single segment leaves the arguments unchanged.
        /// </summary>
        private static void AdjustContainingBlockArgument(OpenBlockArguments arguments)
        {
            var calledBlock = arguments?.CalledBlock;
            if (calledBlock is null)
            {
                return;
            }

            _ = ContainingBlock.GetAdjustedOperandStringFromScadaString(calledBlock, out _);
            var tokens = SplitPath(calledBlock);
            if (tokens is null)
            {
                return;
            }

            var tokenCount = tokens.Length;
            if (tokenCount <= 1)
            {
                return;
            }

            arguments.CalledBlock = tokens[tokenCount - 1];
            arguments.ContainingBlock = tokens[tokenCount - 2];
        }

        /// <summary>
        /// Splits on separators outside quotes and keeps the quote characters in the parts, so
        /// "My.DB".Inst yields "My.DB" and Inst. A leading or doubled separator produces an empty
        /// part. A trailing one does not, because the last part is added only when it is non-empty.
        /// Returns null for null or empty input.
        /// </summary>
        private static string[] SplitPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return default;
            }

            var part = new StringBuilder();
            var result = new List<string>();

            bool insideQuotes = false;
            foreach (var c in path)
            {
                if (c == EscapeChar)
                {
                    insideQuotes = !insideQuotes;
                    part.Append(c);
                    continue;
                }

                if (c == SeparatorChar)
                {
                    if (insideQuotes)
                    {
                        part.Append(c);
                    }
                    else
                    {
                        result.Add(part.ToString());
                        part.Clear();
                    }
                }
                else
                {
                    part.Append(c);
                }
            }

            if (part.Length > 0)
            {
                result.Add(part.ToString());
            }

            return result.ToArray();
        }

        /// <summary>
        /// Operand presence alone picks the usage search; the context is not consulted.
        /// </summary>
        private static bool ShouldTryResolveBlockByGlobalWritingAccess(OpenBlockArguments arguments, OpenBlockContext context)
        {
            return arguments.Operand != null;
        }

        /// <summary>
        /// Looks for a write or read-write access to the operand within the controller target. A
        /// hit supplies both the block holding the access and its cross-reference location, which
        /// OpenBlockByAssignment later turns into NetID and UID.
        /// </summary>
        private bool TryResolveBlockByGlobalWritingAccess(OpenBlockArguments arguments, OpenBlockContext context)
        {
            if (this.m_UsageLookup is null)
            {
                return false;
            }

            CrossRefAccessKind[] accessKinds =
                [CrossRefAccessKind.Write, CrossRefAccessKind.ReadWrite];

            // Look up a write access to the operand as given
            var block = this.m_UsageLookup.FindUsage(context.ControllerTarget, arguments.Operand, out var location, accessKinds);

            if (block is not null)
            {
                context.Block = block;
                context.Location = location;

                return true;
            }

            // Try to adjust the operand to match global or UDT naming conventions
            if (ContainingBlock.GetAdjustedOperandStringFromScadaString(arguments.Operand, out var updatedOperand))
            {
                // The second lookup runs only when the adjustment call returns true, and it reuses
                // the same access kinds.
                block = this.m_UsageLookup.FindUsage(context.ControllerTarget, updatedOperand, out location, accessKinds);

                if (block is not null)
                {
                    context.Block = block;
                    context.Location = location;

                    return true;
                }
            }

            return false;
        }

        private static bool ShouldTryResolveBlockByInstanceDB(OpenBlockArguments arguments, OpenBlockContext context)
        {
            return arguments.Operand == null;
        }

        /// <summary>
        /// Treats CalledBlock as an instance data block name and finds the block where it is
        /// assigned as an instance DB, together with that location.
        /// </summary>
        private bool TryResolveBlockByInstanceDB(OpenBlockArguments arguments, OpenBlockContext context)
        {
            if (this.m_UsageLookup is null)
            {
                return false;
            }

            // Check if the called block argument is an instance data block
            var block = this.m_UsageLookup.FindUsage(context.ControllerTarget, arguments.CalledBlock, out var location, CrossRefAccessKind.InstanceDBAssignment);

            if (block is not null)
            {
                context.Block = block;
                context.Location = location;

                return true;
            }

            return false;
        }

        /// <summary>
        /// The first token must name a global data block whose Type is Source, and the block found
        /// through its OfType and OfNumber starts the path. Each later token must name a UDT
        /// member, descending from the data block's root container, and that member's external type
        /// block is pushed. For tokens DB, a, b, the stack gets type(DB), type(a) and type(b);
        /// Block becomes type(b) and ContextCallpath becomes [type(a), type(DB)].
        /// </summary>
        private bool TryResolveContainingBlockByMultipleTokens(string[] containingBlockTokens, OpenBlockContext context, out OpenBlockError error)
        {
            var globalDataBlock = this.BlockLookup.FindBlockByName(context.ControllerTarget, BlockClass.GlobalDB, containingBlockTokens.First());

            if (globalDataBlock is null)
            {
                return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
            }

            var globalDataBlockSetDscending = globalDataBlock.GetAttributeSet<IGeneralDataBlockSourceData>(includeInherited: true);

            // A global data block whose Type is not Source has no OfType and OfNumber to follow,
            // so it fails here.
            if (globalDataBlockSetDscending.Type != DatablockType.Source)
            {
                return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
            }

            var resolvedGlobalDataBlock = this.BlockLookup.FindBlockByAddress(
                    context.ControllerTarget,
                    globalDataBlockSetDscending.OfType.ToBlockClass(),
                    globalDataBlockSetDscending.OfNumber);

            if (resolvedGlobalDataBlock is null)
            {
                return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
            }

            var callPath = new Stack<Automation.ObjectFrame.ICoreObject>();
            callPath.Push(resolvedGlobalDataBlock);

            // The member tree is taken from the named data block itself, not from the block
            // resolved through its OfType and OfNumber.
            var memberContainer = this.m_MemberContainerProvider.GetRootMemberContainer(globalDataBlock);

            foreach (var token in containingBlockTokens.Skip(1))
            {
                // A null Children collection makes memberContainer null and ends the walk with
                // ContainingBlockNotResolvable.
                memberContainer = memberContainer.Children?[token];

                if (memberContainer is null || memberContainer.TypeData.Kind is not Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.UDT)
                {
                    return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
                }

                var block = memberContainer.TypeData.GetExternalType();

                if (block is null)
                {
                    return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
                }

                callPath.Push(block);
            }

            context.Block = callPath.Pop();
            // Enumerating a Stack yields items top to bottom, so the array starts with the closest
            // enclosing block; with two or more tokens it is never empty.
            context.ContextCallpath = [.. callPath];

            return TryGetResult.Success(OpenBlockError.None, out error);
        }

        /// <summary>
        /// Looks the name up across all block classes. Functions, function blocks and source global
        /// data blocks are opened directly. A global data block whose Type is Source opens the
        /// block found by its OfType and OfNumber, and keeps the data block as ContextInstance. Any
        /// other block class, or a global data block that cannot be resolved this way, falls
        /// through to ContainingBlockNotResolvable.
        /// </summary>
        private bool TryResolveContainingBlockBySingleToken(string containingBlockToken, OpenBlockContext context, out OpenBlockError error)
        {
            var block = this.BlockLookup.FindBlockByName(context.ControllerTarget, BlockClass.Unknown, containingBlockToken);

            if (block is null)
            {
                return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
            }

            var blockSet = block.GetAttributeSet<IGeneralBlockSourceData>(includeInherited: true);

            switch (blockSet.BlockType.ToBlockClass())
            {
                case BlockClass.SourceGlobalDB:
                case BlockClass.FunctionBlock:
                case BlockClass.Function:
                    context.Block = block;
                    return TryGetResult.Success(OpenBlockError.None, out error);

                case BlockClass.GlobalDB:
                    var globalDataBlock = block.GetAttributeSet<IGeneralDataBlockSourceData>(includeInherited: true);
                    if (globalDataBlock.Type == DatablockType.Source)
                    {
                        var resolvedGlobaDataBlock = this.BlockLookup.FindBlockByAddress(
                            context.ControllerTarget,
                            globalDataBlock.OfType.ToBlockClass(),
                            globalDataBlock.OfNumber);

                        if (resolvedGlobaDataBlock is not null)
                        {
                            context.Block = resolvedGlobaDataBlock;
                            context.ContextInstance = block;
                            return TryGetResult.Success(OpenBlockError.None, out error);
                        }
                    }

                    break;
            }

            return TryGetResult.Failure(OpenBlockError.ContainingBlockNotResolvable, out error);
        }
    }
}
