/*
 * Supplies the percentage row of the resources grid. For each memory column and the SMC weights it
 * divides the factory's used value by its maximum, and for the four I/O columns it divides used by
 * configured count. GetStringAttribute formats the result through GetPercentRowString or
 * GetIOString, which both go through GetPercentString and GetPercent. GetAttributeState uses the
 * same GetPercent to pick a different state value when usage exceeds 100 percent. Work memory and
 * code work memory read the same used and maximum values.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal class ResourcesItemPercentageRow : ResourcesGridObjectBase
    {
        internal ResourcesItemPercentageRow(ResourcesFactory factory)
            : base(ResourcesConstants.RowTypes.PercentRow, factory)
        {
        }

        public override object GetAttribute(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// The first switch picks the used and maximum pair, and the second maps the rounded
        /// percentage to a state: 8 above 100 and 9 otherwise. The I/O columns always get 9, and
        /// columns not listed do not exist.
        /// </summary>
        public override long GetAttributeState(string attributeId)
        {
            long usedMem = ResourcesConstants.NotMeasured;
            long maxMem = ResourcesConstants.NotMeasured;
            switch (attributeId)
            {
                case ResourcesConstants.Retentive:
                    usedMem = ResourcesFactory.UsedRetentiveMemory;
                    maxMem = ResourcesFactory.MaxRetentiveMemoryValue;
                    break;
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
                    if (GetPercent(usedMem, maxMem) > 100)
                        return 8L;
                    return 9L;

                case ResourcesConstants.DI:
                case ResourcesConstants.DO:
                case ResourcesConstants.AI:
                case ResourcesConstants.AO:
                    return 9L;
            }

            return ResourceItemConstants.NotExistingState;
        }

        public override string GetStringAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case ResourcesConstants.LoadMemory:
                    return GetPercentRowString(ResourcesFactory.UsedLoadMemory, ResourcesFactory.MaxLoadMemoryValue);

                case ResourcesConstants.WorkMemory:
                    return GetPercentRowString(ResourcesFactory.UsedWorkMemory, ResourcesFactory.MaxWorkMemoryValue);

                case ResourcesConstants.CodeWorkMemory:
                    return GetPercentRowString(ResourcesFactory.UsedWorkMemory, ResourcesFactory.MaxWorkMemoryValue);

                case ResourcesConstants.DataWorkMemory:
                    return GetPercentRowString(ResourcesFactory.UsedDataWorkMemory, ResourcesFactory.MaxDataWorkMemoryValue);

                case ResourcesConstants.Retentive:
                    return GetPercentRowString(ResourcesFactory.UsedRetentiveMemory, ResourcesFactory.MaxRetentiveMemoryValue);

                case ResourcesConstants.SMCWeight:
                    return GetPercentRowString(ResourcesFactory.UsedSmcWeight, ResourcesFactory.MaxSmcWeightValue);

                case ResourcesConstants.SMCExtWeight:
                    return GetPercentRowString(ResourcesFactory.UsedSmcExtWeight, ResourcesFactory.MaxSmcExtWeightValue);

                case ResourcesConstants.DI:
                    return GetIOString(ResourcesFactory.UsedDIs, ResourcesFactory.ConfiguredDIs);

                case ResourcesConstants.DO:
                    return GetIOString(ResourcesFactory.UsedDOs, ResourcesFactory.ConfiguredDOs);

                case ResourcesConstants.AI:
                    return GetIOString(ResourcesFactory.UsedAIs, ResourcesFactory.ConfiguredAIs);

                case ResourcesConstants.AO:
                    return GetIOString(ResourcesFactory.UsedAOs, ResourcesFactory.ConfiguredAOs);

                default:
                    return null;
            }
        }

        public override string GetTooltip(string attributeId)
        {
            return null;
        }

        /// <summary>
        /// A NotMeasured maximum shows "-" and a zero maximum shows "?%", so GetPercent's zero
        /// guard is not reached from here.
        /// </summary>
        private static string GetPercentRowString(long usedMem, long maxMem)
        {
            if (maxMem == ResourcesConstants.NotMeasured)
                return "-";
            if (maxMem == 0)
                return "?%";
            return GetPercentString(usedMem, maxMem);
        }

        /// <summary>
        /// Without a positive configured count, e.g. 0 configured DIs, the cell shows "--%".
        /// </summary>
        private static string GetIOString(long usedIOs, long configuredIOs)
        {
            if (configuredIOs > 0)
                return GetPercentString(usedIOs, configuredIOs);
            return "--%";
        }

        /// <summary>
        /// double.ToString uses the current culture; the value is already a whole number, so the
        /// text looks like "101 %".
        /// </summary>
        private static string GetPercentString(double currValue, double maxValue)
        {
            return GetPercent(currValue, maxValue).ToString() + " %";
        }

        /// <summary>
        /// Returns 0 for a zero maximum so that no division by zero occurs.
        /// </summary>
        private static double GetPercent(double currValue, double maxValue)
        {
            if (maxValue == 0)
                return 0;

            double percent = (currValue / maxValue) * 100;
            // An overrun between 100 and 101 is raised to 101 so it does not round down to 100 and
            // still counts as over the limit; e.g. 1003 used of 1000 gives 100.3, shown as 101.
            if (percent > 100 && percent < 101)
            {
                percent = 101;
            }

            // Whole percent, with halves rounded away from zero, so 12.5 becomes 13.
            return Math.Round(percent, 0, MidpointRounding.AwayFromZero);
        }
    }
}
