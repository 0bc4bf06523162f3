/*
 * Supplies the used row of the resources grid, reading used memory, SMC weights and used I/O
 * counts from the shared ResourcesFactory. GetStringAttribute formats memory values through
 * GetByteRepresentingString with "?" as placeholder and plain counts with the invariant culture.
 * GetAttributeState compares each used memory value with its maximum to flag overruns. The IO and
 * Objects columns hold only the "Used:" label.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal class ResourcesItemUsedRow : ResourcesGridObjectBase
    {
        /// <summary>
        /// Localized label shown, followed by a colon, in both the IO and Objects columns.
        /// </summary>
        private readonly MultiLanguageString s_MLStrUsed = new MultiLanguageString("Used", typeof(ResourcesGridResource));

        public ResourcesItemUsedRow(ResourcesFactory factory)
            : base(ResourcesConstants.RowTypes.UsedRow, factory)
        {
        }

        public override object GetAttribute(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// Work memory and code work memory share one used and maximum pair, as in the percentage
        /// row.
        /// </summary>
        public override long GetAttributeState(string attributeId)
        {
            long usedMem = ResourcesConstants.NotMeasured;
            long maxMem = ResourcesConstants.NotMeasured;
            switch (attributeId)
            {
                case ResourcesConstants.LoadMemory:
                    usedMem = ResourcesFactory.UsedLoadMemory;
                    maxMem = ResourcesFactory.MaxLoadMemoryValue;
                    break;
                case ResourcesConstants.WorkMemory:
                case ResourcesConstants.CodeWorkMemory:
                    usedMem = ResourcesFactory.UsedWorkMemory;
                    maxMem = ResourcesFactory.MaxWorkMemoryValue;
                    break;
                case ResourcesConstants.DataWorkMemory:
                    usedMem = ResourcesFactory.UsedDataWorkMemory;
                    maxMem = ResourcesFactory.MaxDataWorkMemoryValue;
                    break;
                case ResourcesConstants.Retentive:
                    usedMem = ResourcesFactory.UsedRetentiveMemory;
                    maxMem = ResourcesFactory.MaxRetentiveMemoryValue;
                    break;
                case ResourcesConstants.SMCWeight:
                    usedMem = ResourcesFactory.UsedSmcWeight;
                    maxMem = ResourcesFactory.MaxSmcWeightValue;
                    break;
                case ResourcesConstants.SMCExtWeight:
                    usedMem = ResourcesFactory.UsedSmcExtWeight;
                    maxMem = ResourcesFactory.MaxSmcExtWeightValue;
                    break;
            }

            switch (attributeId)
            {
                case ResourcesConstants.LoadMemory:
                case ResourcesConstants.WorkMemory:
                case ResourcesConstants.CodeWorkMemory:
                case ResourcesConstants.DataWorkMemory:
                case ResourcesConstants.Retentive:
                case ResourcesConstants.SMCWeight:
                case ResourcesConstants.SMCExtWeight:
                    // Red only when usage exceeds a measured maximum; with the maximum NotMeasured
                    // the cell stays read-only whatever the usage. E.g. 120 used of 100 is red,
                    // while 100 of 100 is not.
                    if (usedMem > maxMem && maxMem != ResourcesConstants.NotMeasured)
                        return ResourceItemConstants.RedNumberState;

                    return ResourceItemConstants.ReadOnlyState;

                case ResourcesConstants.DI:
                case ResourcesConstants.DO:
                case ResourcesConstants.AI:
                case ResourcesConstants.AO:
                    // I/O counts are never flagged, because this row has no maximum to compare
                    // them with.
                    return ResourceItemConstants.ReadOnlyState;

                case ResourcesConstants.IO:
                case ResourcesConstants.Objects:
                    return ResourceItemConstants.EmptyCellState;
            }

            // Attributes not listed are reported as not existing.
            return ResourceItemConstants.NotExistingState;
        }

        public override string GetStringAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case ResourcesConstants.LoadMemory:
                    // Every memory column passes showNA true and "?" as placeholder; code work
                    // memory repeats the work memory value.
                    return GetByteRepresentingString(ResourcesFactory.UsedLoadMemory, true, "?");

                case ResourcesConstants.WorkMemory:
                    return GetByteRepresentingString(ResourcesFactory.UsedWorkMemory, true, "?");

                case ResourcesConstants.CodeWorkMemory:
                    return GetByteRepresentingString(ResourcesFactory.UsedWorkMemory, true, "?");

                case ResourcesConstants.DataWorkMemory:
                    return GetByteRepresentingString(ResourcesFactory.UsedDataWorkMemory, true, "?");

                case ResourcesConstants.Retentive:
                    return GetByteRepresentingString(ResourcesFactory.UsedRetentiveMemory, true, "?");

                case ResourcesConstants.SMCWeight:
                    // SMC weights skip GetByteRepresentingString and are printed as
                    // invariant-culture integers.
                    return ResourcesFactory.UsedSmcWeight.ToString(CultureInfo.InvariantCulture);

                case ResourcesConstants.IO:
                    return s_MLStrUsed + ":";

                case ResourcesConstants.DI:
                {
                    int usedIOs = ResourcesFactory.UsedDIs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.DO:
                {
                    int usedIOs = ResourcesFactory.UsedDOs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.AI:
                {
                    int usedIOs = ResourcesFactory.UsedAIs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.AO:
                {
                    int usedIOs = ResourcesFactory.UsedAOs;
                    return usedIOs.ToString(CultureInfo.InvariantCulture);
                }

                case ResourcesConstants.Objects:
                    return s_MLStrUsed + ":";

                case ResourcesConstants.SMCExtWeight:
                    return ResourcesFactory.UsedSmcExtWeight.ToString(CultureInfo.InvariantCulture);
            }

            // Unknown attribute IDs yield null.
            return null;
        }

        public override string GetTooltip(string attributeId)
        {
            return null;
        }
    }
}
