/*
 * Finds the NVT data or NVT documents that belong to an F-CPU's safety program, in two forms. The
 * FailsafeNvtData methods run an FBlocksNvtCollector for each F-block and keep one entry per Type.
 * The CPU variant returns an empty list when no software unit is a safety host other than the
 * system-library host. GetPrintableNvtBrowsables works on software units instead. Only for S7-1200
 * CPUs with the feature switch on, it resolves documents ending in ".nvt", first from the safety
 * unit and then from each standard unit that the safety unit references by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.Documents.UI.Browsables;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Extensions;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Locates the safety nvts from a cpu or fblock.
    /// </summary>
    public class FailsafeNvtLocator
    {
        public IEnumerable<FailsafeNvtData> GetUsedNvtsOfFBlock(IFBlock fBlock)
        {
            FBlocksNvtCollector blocksNvtCollector = new FBlocksNvtCollector(fBlock);
            return FilterDuplicateNvts(blocksNvtCollector.GetAllUsedNvts());
        }

        public IEnumerable<FailsafeNvtData> GetUsedNvtsPerFCpu(IFCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            // Without a real safety unit the F-blocks are not searched at all.
            if (IsSafetyUnitUsed(cpu) == false) 
            {
                return new List<FailsafeNvtData>();
            }

            var allNvts = CollectNvtsFromFBlocks(cpu.FailsafeProgram.UsedFBlocks);

            return FilterDuplicateNvts(allNvts);
        }

        private IEnumerable<FailsafeNvtData> CollectNvtsFromFBlocks(IEnumerable<IFBlock> fBlocks)
        {
            IList<FailsafeNvtData> failsafeNvtInfos = new List<FailsafeNvtData>();
            
            foreach (IFBlock fBlock in fBlocks)
            {
                FBlocksNvtCollector blocksNvtCollector = new FBlocksNvtCollector(fBlock);
                failsafeNvtInfos.AddRange(blocksNvtCollector.GetAllUsedNvts());
            }

            return failsafeNvtInfos;
        }

        private IEnumerable<FailsafeNvtData> FilterDuplicateNvts(IEnumerable<FailsafeNvtData> allNvts)
        {
            // GroupBy keeps groups in first-seen order, so when blocks A and B both yield an NVT
            // of the same Type, A's entry is the one kept.
            return allNvts.GroupBy(nvt => nvt.Type).Select(group => group.First());
        }
        
        private bool IsSafetyUnitUsed(IFCpu cpu)
        {
            // Uses the same test as GetSafetyUnit, so the two methods agree on which unit counts
            // as the safety unit.
            return cpu.GetAllSoftwareUnits().Any(x => x.IsSafetyHost && x.IsSystemLibraryBlocksHost == false);
        }


        public IEnumerable<IBrowsable> GetPrintableNvtBrowsables(IFCpu fCpu,
            IUnitDocumentBrowsableResolver documentBrowsableResolver)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            if (documentBrowsableResolver == null)
            {
                throw new ArgumentNullException(nameof(documentBrowsableResolver));
            }

            // A non-S7-1200 CPU or a disabled feature switch gives an empty result without
            // resolving anything.
            if (fCpu.TypeInformation.PlcType != PlcScope.S7_1200 || 
                FeatureSet.Current.IsEnabled("WELRATOR-SAFETY-SAFETYPRINTOUT-NVT-CONST") == false)
            {
                return Enumerable.Empty<IBrowsable>();
            }

            IEnumerable<ISwUnit> swUnits = GetUnits(fCpu);

            // Null when no unit matches; SingleOrDefault throws if more than one unit matches.
            ISwUnit safetyUnit = GetSafetyUnit(swUnits);
            if (safetyUnit == null)
            {
                return Enumerable.Empty<IBrowsable>();
            }

            List<IBrowsable> browsables = new List<IBrowsable>();
            // The safety unit's documents come first in the list, followed by those of the
            // referenced standard units.
            AddNvtsInSafetyUnit(documentBrowsableResolver, safetyUnit, browsables);
            AddNvtsInReferencedUnits(documentBrowsableResolver, swUnits, safetyUnit, browsables);

            return browsables;
        }

        private void AddNvtsInReferencedUnits(IUnitDocumentBrowsableResolver documentBrowsableResolver, IEnumerable<ISwUnit> swUnits,
            ISwUnit safetyUnit, List<IBrowsable> browsables)
        {
            var standardUnits = GetStandardUnits(swUnits, safetyUnit);

            // A standard unit is included only if its Name appears in the safety unit's
            // referenced-unit names; the others are skipped.
            IEnumerable<ISwUnit> referencedStandardUnits =
                standardUnits.Where(unit => safetyUnit.NamesOfReferencedUnits.Contains(unit.Name));

            foreach (ISwUnit unit in referencedStandardUnits)
            {
                IEnumerable<IBrowsable> browsablesOfStandardUnit =
                    documentBrowsableResolver.Resolve(unit.ExtractEncapsulatedCoreObject(), HasNvtFileExtension);

                browsables.AddRange(browsablesOfStandardUnit);
            }
        }

        private void AddNvtsInSafetyUnit(IUnitDocumentBrowsableResolver documentBrowsableResolver,
            ISwUnit safetyUnit, List<IBrowsable> browsables)
        {
            IEnumerable<IBrowsable> nvtBrowsables = 
                documentBrowsableResolver.Resolve(safetyUnit.ExtractEncapsulatedCoreObject(), HasNvtFileExtension);

            browsables.AddRange(nvtBrowsables);
        }

        private IEnumerable<ISwUnit> GetStandardUnits(IEnumerable<ISwUnit> swUnits, ISwUnit safetyUnit)
        {
            // Except uses default equality and also removes duplicate units from the sequence.
            return swUnits.Except(new ISwUnit[] { safetyUnit});
        }
        
        private ISwUnit GetSafetyUnit(IEnumerable<ISwUnit> swUnits)
        {
            return swUnits.SingleOrDefault(x => x.IsSafetyHost && x.IsSystemLibraryBlocksHost == false);
        }

        private IEnumerable<ISwUnit> GetUnits(IFCpu cpu)
        {
            // The system-library host is dropped here, so neither the safety-unit lookup nor the
            // standard units ever include it.
            return cpu.GetAllSoftwareUnits().Where(unit => unit.IsSystemLibraryBlocksHost == false);
        }

        private bool HasNvtFileExtension(Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.SplDocument document)
        {
            // A null document is rejected, and the match ignores case. For example, "Limits.NVT"
            // passes but "limits.nvt.bak" does not.
            return document != null && document.Name.EndsWith(".nvt", StringComparison.OrdinalIgnoreCase);
        }
    }
}
