using Siemens.Automation.Basics.Diagnostic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF
{
    /// <summary>
    ///     Utilities needed for handling the replacements of old GetBlockName parts.
    /// </summary>
    internal static class Common
    {
        /// <summary>
        /// Returns the GBN instruction, reusing it if it already exists.
        /// Uses the Ident manager to search for an existing instance of 'GetBlockName' and if none is found, 
        /// a new Instruction is created and returned.
        /// </summary>
        /// <param name="uid">FLD UID for created location</param>
        /// <param name="identManager">Ident Manager used in the current process</param>
        /// <param name="netId">The NetId of the current Net</param>
        /// <returns>The instruction of GetBlockName</returns>
        public static IIdent FindOrCreateGetBlockNameInstruction(int uid, IIdentManager identManager, int netId)
        {
            // The search is limited to the instruction scope, so a block or variable with the same
            // name is not matched.
            var identId = identManager.FindIdentByName(Constants.GetBlockName,
                OperandScope.Instruction3zs, IdentSearchMode.SpecifiedScopeOnly);
            // When no ident is found, id 0 is passed to the lookup; the code relies on it
            // returning null so that a new instruction is created below.
            IInstruction gbn = (IInstruction) identManager.Get((identId > 0) ? identId : 0);

            // The location says where the block name is used: the net, the part uid and a
            // name-syntax access.
            var location = new CrossRefLocation()
            {
                NetId = netId,
                UId = uid,
                AccessKind = CrossRefAccessKind.NameSyntaxBlock
            };

            if(gbn != null)
            {
                CrossRefLocation existingLocation;
                // The location is added only if the instruction has none for this net and uid, so
                // calling again for the same part does not record a duplicate.
                bool existingLocationFound = identManager.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateIdentInfo()
                    .TryGetXRefLocationFromIdent(gbn, netId, uid, out existingLocation);
                if (!existingLocationFound)
                {
                    gbn.AddLocation(location);
                    // The implementation details are set together with each new location, so every
                    // recorded location carries them.
                    gbn.SetImplementationDetailsForLocation(netId, uid, "Siemens.Welrator.IECPL");
                }
            }
            else
            {
                // A new ident already gets the location when it is created, so only the
                // implementation details are added here.
                gbn = (IInstruction) identManager.IdentFactory.CreateIdent(location,
                    Constants.GetBlockName, OperandScope.Instruction3zs, AccessModifier.None);
                gbn.SetImplementationDetailsForLocation(netId, uid, "Siemens.Welrator.IECPL");
            }
            return gbn;
        }
    }
}
