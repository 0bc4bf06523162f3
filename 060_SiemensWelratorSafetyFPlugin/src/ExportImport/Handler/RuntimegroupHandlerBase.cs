/*
 * Base for handlers that export the runtime groups of an F-CPU's failsafe program to XML and
 * import them back. Export writes one FRuntimeGroup element per runtime group under an
 * FRuntimegroups root, with one child element per name/value pair from GetExportArguments. Derived
 * classes add pairs through GetAdditionalExportArguments and turn each imported FRuntimeGroup
 * element into work in OnImportRuntimegroup. GetBlockType and GetBlockFor help on the import side,
 * parsing a block class from an element value and looking up a block by its Rid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal abstract class RuntimegroupHandlerBase : ExportImportHandlerBase
    {
        #region Public Constants

        public const string RuntimegroupFilename = "RuntimeGroups.xml";
        public const string RuntimegroupElement = "FRuntimeGroup";
        public const string RuntimegroupsElement = "FRuntimegroups";

        #endregion


        #region Protected Abstract Methods

        /// <summary>
        /// Called once for each FRuntimeGroup child of the import root, in document order.
        /// </summary>
        protected abstract void OnImportRuntimegroup(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor,
                                                     XElement runtimegroupElement);

        /// <summary>
        /// Queried only for runtime groups that have a safety main caller; its pairs follow
        /// directly after NameInterrupt and NumberInterrupt.
        /// </summary>
        protected abstract IEnumerable<Tuple<string, object>> GetAdditionalExportArguments(IFRuntimegroup fRuntimegroup);

        #endregion

        #region IExportImportHandler

        #region Overrides of ExportImportHandlerBase

        public override string FileName
        {
            get { return RuntimegroupFilename; }
        }

        /// <summary>
        /// Sealed, so derived handlers customize only the per-element step. Elements sees only
        /// direct children named FRuntimeGroup, so a root without such children imports nothing.
        /// </summary>
        public sealed override void Import(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root)
        {
            foreach (var runtimegroupElement in root.Elements(RuntimegroupElement))
            {
                OnImportRuntimegroup(fCpu, cpu, commandProcessor, runtimegroupElement);
            }
        }

        #endregion

        public override XElement Export(IFCpu fCpu)
        {
            var runtiemgroupsElement = new XElement(RuntimegroupsElement);
            foreach (var runtimegroup in fCpu.FailsafeProgram.Runtimegroups)
            {
                var runtimegroupElement = new XElement(RuntimegroupElement);
                runtiemgroupsElement.Add(runtimegroupElement);
                foreach (var arg in GetExportArguments(runtimegroup))
                {
                    // LINQ to XML writes the object as text: bools become "true"/"false", numbers
                    // are written as digits, and enum values such as BlockType are written by
                    // name, which GetBlockType can parse back.
                    runtimegroupElement.Add(new XElement(arg.Item1, arg.Item2));
                }
            }
            return runtiemgroupsElement;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Pairs are produced lazily in a fixed order: interrupt block and extras, pre-processor,
        /// post-processor, main safety block, IDB. Each group is emitted only when present, and
        /// RuntimegroupName and RequiresInputValidation always come last.
        /// </summary>
        private IEnumerable<Tuple<string, object>> GetExportArguments(IFRuntimegroup fRuntimegroup)
        {
            var mainBlocks = fRuntimegroup.MainBlocks;
            if (mainBlocks.HasSafetyMainCaller)
            {
                yield return new Tuple<string, object>("NameInterrupt", mainBlocks.SafetyMainCaller.BlockName);
                yield return new Tuple<string, object>("NumberInterrupt", mainBlocks.SafetyMainCaller.BlockNumber);
                foreach (var argument in GetAdditionalExportArguments(fRuntimegroup))
                {
                    yield return argument;
                }
            }
            if (mainBlocks.HasPreProcessor)
            {
                yield return new Tuple<string, object>("NamePreProcessor", mainBlocks.PreProcessor.BlockName);
                yield return new Tuple<string, object>("NumberPreProcessor", mainBlocks.PreProcessor.BlockNumber);
            }
            if (mainBlocks.HasPostProcessor)
            {
                yield return new Tuple<string, object>("NamePostProcessor", mainBlocks.PostProcessor.BlockName);
                yield return new Tuple<string, object>("NumberPostProcessor", mainBlocks.PostProcessor.BlockNumber);
            }
            if (mainBlocks.HasMainSafetyBlock)
            {
                yield return new Tuple<string, object>("IBlockMainSafety", mainBlocks.MainSafetyBlock.Rid);
                yield return new Tuple<string, object>("BlockTypeMainSafety", mainBlocks.MainSafetyBlock.BlockType);
                yield return new Tuple<string, object>("NameMainSafety", mainBlocks.MainSafetyBlock.BlockName);
                yield return new Tuple<string, object>("NumberMainSafety", mainBlocks.MainSafetyBlock.BlockNumber);
            }
            if (mainBlocks.HasMainSafetyIDB)
            {
                yield return new Tuple<string, object>("IBlockIDB", mainBlocks.MainSafetyIDB.Rid);
                yield return new Tuple<string, object>("NameIDB", mainBlocks.MainSafetyIDB.BlockName);
                yield return new Tuple<string, object>("NumberIDB", mainBlocks.MainSafetyIDB.BlockNumber);
            }
            yield return new Tuple<string, object>("RuntimegroupName", fRuntimegroup.RuntimegroupName);
            // Always false, written for every runtime group.
            yield return new Tuple<string, object>("RequiresInputValidation", false);
        }

        /// <summary>
        /// Hides a base member of the same name. Enum.Parse expects a BlockClass name as written by
        /// export and throws ArgumentException for an unknown name.
        /// </summary>
        protected new BlockClass GetBlockType(XElement runtimegroupElement, string argument)
        {
            return (BlockClass)Enum.Parse(typeof(BlockClass), GetElementValue(runtimegroupElement, argument, true));
        }

        protected T GetBlockFor<T>(UInt32 rid, IFCpu fCpu) where T : IOfflineBlockBase
        {
            // SingleOrDefault throws when two blocks share the rid and yields null when none
            // matches; the cast throws if the found block is not a T.
            return (T)fCpu.GetAllBlocks().SingleOrDefault(t => t.Rid == rid);
        }

        #endregion
    }
}
