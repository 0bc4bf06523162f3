/*
 * Builds the list of selectable update times for the UI. Each supported update time of the IO
 * device connector becomes a NamedValue, whose text comes from
 * AttributeUtilities.GetUpdateTimeFormatted and whose value is the float itself, kept in the order
 * returned.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal class NamedValueService : INamedValueService
    {
        public List<NamedValue> CreateNamedValues(IInputData inputData)
        {
            if (inputData == null)
            {
                throw new ArgumentNullException(nameof(inputData));
            }

            var updateTimes = CheckConsistencyUtility.GetSupportedUpdateTimes(inputData.IODeviceConnectorConfig);

            if (!updateTimes.Any())
            {
                // With no supported times, the list still holds one entry for the value 0, so the
                // result is never empty.
                return CreateNamedValues(0f);
            }

            return CreateNamedValues(updateTimes.ToArray());
        }

        private List<NamedValue> CreateNamedValues(params float[] values)
        {
            var namedValues = new List<NamedValue>();

            foreach (float item in values)
            {
                string updteTimeListItem = AttributeUtilities.GetUpdateTimeFormatted(item);
                namedValues.Add(new NamedValue(updteTimeListItem, item));
            }

            return namedValues;
        }
    }
}
