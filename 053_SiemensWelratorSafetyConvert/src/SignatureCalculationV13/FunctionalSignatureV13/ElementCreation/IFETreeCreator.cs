/*
 * Builder contract for the F-program element tree: initialized from an F-program, it then takes
 * runtime groups, code, data and library blocks, I/O modules and wiring, and implicitly called
 * library and KHP blocks; Resolve completes the tree, and GetFProgramFETree hands it back.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IFETreeCreator
    {
        /// <summary>
        /// Returns the tree through an out parameter and a bool, try-pattern style, so a caller
        /// checks the bool before using the tree.
        /// </summary>
        bool GetFProgramFETree(out IFProgramFETree fProgramFeTree);
        void InitializeFProgram(IFProgram fProgram);
        void AddRuntimegroup(IFRuntimegroup fRuntimegroup);
        /// <summary>
        /// Unlike the other Add methods, this returns the element it created for the code block.
        /// </summary>
        ICodeBlockFunctionalElement AddCodeBlock(IFBlockExtension sourceBlock, IEnumerable<ISourceElement> fInstructions);
        void AddDataBlock(IFDataBlock dataBlock);
        void AddLibBlock(IFLibraryBlock sourceBlock);

        void AddIoModules(IEnumerable<IFModule> usedIoModules);

        /// <summary>
        /// Wiring needs a system code structure tree creator and the FOB in addition to the used
        /// modules.
        /// </summary>
        void AddIoWiringsSignatureTree(ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator, IEnumerable<IFModule> usedIoModules, IFOrganisationBlock fob);

        void AddImplicitlyCalledLibBlocks(IEnumerable<IFBlock> implicitlyCalledLibBlocks);

        void AddImplicitlyCalledKHPBlocks(IEnumerable<IFBlock> implicitlyCalledKHPBlocks);
        void Resolve();
    }
}
