/*
 * Counts how many instructions and interface accesses in the current ident manager ask for symbol
 * information or symbol information paths, and stores the totals on the context block. Instruction
 * counts combine each instruction's own flags with the values recorded for its linked library
 * version. Path totals also add interface-access cross-references that are symbol-information-path
 * accesses. Instructions are gathered non-deep, interface accesses deep.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockProperties;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System.Collections.Generic;
using System.Linq;
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class SymbolInformationUtilities
    {
        private readonly IIdentManagerExternal m_IdentManager;

        internal SymbolInformationUtilities(IIdentManagerExternal identManager)
        {
            m_IdentManager = identManager;
        }

        /// <summary>
        /// An instruction is counted once per category when either its own flag is set or the
        /// library values for its linked proxy version are above zero.
        /// </summary>
        private InstructionCounter CountSymbolInformationInstructions()
        {
            ICoreObject target = ((DOLInternal.Workflow.IBaseIdentManagerInternal)m_IdentManager).Target;
            IEnumerable<Instruction> instructions = m_IdentManager.GetIdentsByType(typeof(IInstruction), deep: false).Cast<Instruction>();
            InstructionCounter instructionCounter = new InstructionCounter();
            foreach (Instruction item in instructions)
            {
                // The version GUID is passed as its default string form to look up the library's
                // symbol information values.
                global::System.Guid versionIdOfLinkedProxy = item.LibElementServices.GetVersionIdOfLinkedProxy();
                IecplPartSymbolInformationValues iecplPartSymbolInformationValues = PLCLibrarySymbolInformation.GetIecplPartSymbolInformationValues(target, item.LibElementServices.LibraryService, versionIdOfLinkedProxy.ToString());
                if (item.IsSymbolInformationRequired || iecplPartSymbolInformationValues.IecplPartSymbolInformationRequired > 0)
                {
                    instructionCounter.SymbolInformationRequested++;
                }
                if (item.IsSymbolInformationPathRequired || iecplPartSymbolInformationValues.IecplPartSymbolInformationPathRequired > 0)
                {
                    instructionCounter.SymbolInformationPathRequested++;
                }
            }
            return instructionCounter;
        }

        /// <summary>
        /// Every interface access location that is a symbol-information-path access adds one, so
        /// one access used in three such places counts three.
        /// </summary>
        private int CountSymbolInformationPathCrossReferences()
        {
            return m_IdentManager
                .GetIdentsByType(typeof(IInterfaceAccess), deep: true)
                .SelectMany((IIdent interfaceAccess) => interfaceAccess.Locations)
                .Count(delegate(CrossRefLocation crossReference)
                {
                    return crossReference.IsSymbInfoPathAccess();
                });
        }

        /// <summary>
        /// Does nothing unless the context block logic is an IPlusCodeBlock. With the flag set, the
        /// path count on the block keeps its old value. For example, 2 path-requesting instructions
        /// and 3 matching cross-references store 5.
        /// </summary>
        internal void RecountSymbolInformationOnBlock(bool doNotRecountSymbolInformationPath = false)
        {
            IPlusCodeBlock plusCodeBlock = m_IdentManager.ExternalContext.ContextBL as IPlusCodeBlock;
            if (plusCodeBlock == null)
            {
                return;
            }
            InstructionCounter instructionCounter = CountSymbolInformationInstructions();
            plusCodeBlock.SymbolInformationRequested = instructionCounter.SymbolInformationRequested;
            if (!doNotRecountSymbolInformationPath)
            {
                plusCodeBlock.SymbolInformationPathRequested = instructionCounter.SymbolInformationPathRequested + CountSymbolInformationPathCrossReferences();
            }
        }

        /// <summary>
        /// Computes the same path total as RecountSymbolInformationOnBlock without writing it to
        /// the block.
        /// </summary>
        internal int CountSymbolInformationPath()
        {
            return CountSymbolInformationInstructions().SymbolInformationPathRequested
                + CountSymbolInformationPathCrossReferences();
        }

        /// <summary>
        /// Returns only the instruction-based count; cross-references do not add to it.
        /// </summary>
        internal int CountSymoblInformationRequested()
        {
            return CountSymbolInformationInstructions().SymbolInformationRequested;
        }
    }
}
