/*
 * Opens a block at a call site. The base resolves target and containing block. If a called block
 * is named, it must then be found as an ident in the containing block of kind IFCBlock,
 * IMultInstAccess or IAufDBBlock, and its first location gives NetID and UID. Without a called
 * block the context simply opens the containing block.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    using Blocks.DOLInternal.Utilities;
    using IdentManager.DOLExternal.Ident;
    using IdentManager.DOLInternal.Ident;
    using System.Linq;

    internal sealed class OpenBlockByCall : OpenBlockBase, IOpenBlockByCall
    {
        public OpenBlockByCall(
            IControllerTargetLookup controllerTargetLookup,
            IBlockLookup blockLookup,
            IIdentLookup identLookup,
            IContextActions contextActions,
            IMemberContainerProvider memberContainerProvider,
            IUsageLookup usageLookup)
            : base(controllerTargetLookup, blockLookup, identLookup, contextActions, memberContainerProvider, usageLookup)
        {
        }

        protected override OpenBlockContext ResolveContext(OpenBlockArguments arguments, out OpenBlockError error)
        {
            var context = base.ResolveContext(arguments, out error);
            if (context is null)
            {
                return null;
            }

            // CalledBlock may already be only the last segment of a dotted path, split off in
            // Execute.
            if (!string.IsNullOrEmpty(arguments.CalledBlock))
            {
                if (!this.TryResolveCalledBlock(arguments, context))
                {
                    error = OpenBlockError.CalledBlockNotResolvable;
                    return null;
                }

                // ToCall stays null rather than false when no called block is given; Pin is passed
                // through only together with a called block.
                context.ToCall = true;

                if (!string.IsNullOrEmpty(arguments.Pin))
                {
                    context.ToPin = arguments.Pin;
                }
            }

            return context;
        }

        private bool TryResolveCalledBlock(OpenBlockArguments arguments, OpenBlockContext context)
        {
            var identAsCalled = this.IdentLookup.FindIdentByName(context.Block, arguments.CalledBlock);

            // A quoted name may denote a local instance: retry with the local prefix
            if (identAsCalled is null && arguments.CalledBlock[0] == '"')
            {
                // Indexing the first character cannot go out of range, because this method runs
                // only for a non-empty CalledBlock.
                identAsCalled = this.IdentLookup.FindIdentByName(context.Block, $"#{arguments.CalledBlock}");
            }

            if ((identAsCalled is IFCBlock or IMultInstAccess or IAufDBBlock) && identAsCalled.Locations.Any())
            {
                // Only the first location is used; an ident without locations is not resolvable.
                var location = identAsCalled.Locations.First();

                context.NetID = location.NetId;
                context.UID = location.UId;

                return true;
            }

            return false;
        }
    }
}
