/*
 * Opens a block at a write access to a given operand. After the base resolves target and
 * containing block, a location is chosen. The cross-reference location already found by the usage
 * search is used if there is one. Otherwise the operand is looked up as an ident in the block, and
 * the lowest-numbered network in which it is written is taken.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    using CrossReference.DOLExternal;
    using System.Linq;
    using PlcLanguages.Utilities;

    internal sealed class OpenBlockByAssignment : OpenBlockBase, IOpenBlockByAssignment
    {
        public OpenBlockByAssignment(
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
                return default;
            }

            if (!this.TryResolveOperandContext(arguments, context, out error))
            {
                return default;
            }

            return context;
        }

        /// <summary>
        /// An operand is required even when a containing block was named explicitly. For example,
        /// locations in network 3 (read), network 5 (write) and network 2 (read-write) yield
        /// network 2 with its UID.
        /// </summary>
        private bool TryResolveOperandContext(OpenBlockArguments arguments, OpenBlockContext context, out OpenBlockError error)
        {
            if (string.IsNullOrEmpty(arguments.Operand))
            {
                return TryGetResult.Failure(OpenBlockError.OperandMissing, out error);
            }

            // Location is set only by the usage searches in the base, so it is present only when
            // no ContainingBlock was given.
            if (context.Location is { } location)
            {
                // Set the net ID and UID from the cross reference location
                context.NetID = location.NetId;
                context.UID = location.UId;

                return TryGetResult.Success(OpenBlockError.None, out error);
            }

            // Try to find ident by name
            var ident = this.IdentLookup.FindIdentByName(context.Block, arguments.Operand);

            if (ident is not null)
            {
                // OrderBy is stable, so locations in the same network keep the ident's order. The
                // loop returns on the first match, and no match falls through to
                // OperandNotResolvable.
                var locations = ident.Locations.OrderBy(x => x.NetId).Where(x => x.AccessKind is CrossRefAccessKind.Write or CrossRefAccessKind.ReadWrite);

                foreach (var item in locations)
                {
                    context.NetID = item.NetId;
                    context.UID = item.UId;

                    return TryGetResult.Success(OpenBlockError.None, out error);
                }
            }

            return TryGetResult.Failure(OpenBlockError.OperandNotResolvable, out error);
        }
    }
}
