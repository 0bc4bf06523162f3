/*
 * Declares the calls that build the functional element tree of an F-program: initializing it from
 * an F-program, adding runtime groups, code, data, library and system blocks, IO modules, wirings,
 * F-communications, F-modules and know-how protected blocks, resolving, and handing the tree out.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
   using Siemens.Welrator.Safety.Interface.FOM;
   using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
   using Siemens.Welrator.Safety.Interface.Platform.Logging;
   using Siemens.Welrator.Safety.Interface.TreeBuilder;

   internal interface IFETreeCreator
   {
      bool GetFProgramFETree(out IFProgramFETree fProgramFeTree);
      void InitializeFProgram(IFProgram fProgram);
      /// <summary>
      /// Returns an IRuntimegroupFETree for the runtime group just added.
      /// </summary>
      IRuntimegroupFETree AddRuntimegroup(IFRuntimegroup fRuntimegroup);
      /// <summary>
      /// Takes the instructions apart from the block, as a sequence of source elements like those
      /// the coded and plain instruction list builders return.
      /// </summary>
      ICodeBlockFunctionalElement AddCodeBlock(IFBlockExtension sourceBlock, IEnumerable<ISourceElement> fInstructions);
      void AddDataBlock(IFDataBlock dataBlock);
      void AddLibBlock(IFLibraryBlock sourceBlock);
      void AddRuntimegroupSystemBlock(IFBlock block);
      void AddIoModules(IEnumerable<IFModule> usedIoModules);
      void AddIoWiringsSignatureTree(ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator, IEnumerable<IFModule> usedIoModules, IEnumerable<IFCommunication> usedCommunications, IFOrganisationBlock fob);
      /// <summary>
      /// Second overload takes modules and communications in SortedKeyDictionary collections keyed
      /// by string, plus a plain tree, instead of plain sequences.
      /// </summary>
      void AddIoWiringsSignatureTree(ISystemCodeStructureTreeCreator mSystemCodeStructureTreeCreator, SortedKeyDictionary<string, IFModule> usedModulesOfRtg, SortedKeyDictionary<string, IFCommunication> usedCommunications, IFOrganisationBlock safetyMainCaller, IPlainTree plainTree);
      void Resolve();
      /// <summary>
      /// Adds all relevant F-Communications of the runtime-group
      /// </summary>
      /// <param name="runtimegroup"> runtime-group</param>
      /// <param name="fCommunications">F-Communications, which are relevant for the functional signature</param>
      void AddFCommunications(IFRuntimegroup runtimegroup, IEnumerable<IFCommunication> fCommunications);

      /// <summary>
      /// Adds all relevant F-Modules of the runtime-group
      /// </summary>
      /// <param name="runtimegroup"> runtime-group</param>
      /// <param name="fModules">F-Modules, which are relevant for the functional signature</param>
      void AddFModules(IFRuntimegroup runtimegroup, IEnumerable<IFModule> fModules);

      /// <summary>
      /// Returns the functional element created for the block and takes the modules and
      /// communications it uses; most other Add calls return nothing.
      /// </summary>
      IFunctionalElement AddUserKnowHowProtectedBlock(IFBlock fBlock, IEnumerable<IFModule> usedFModules, IEnumerable<IFCommunication> usedCommunications);
   }
}
