using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>
    /// The values a PROFINET interface is taken to support where its device description leaves the attribute out: the
    /// send clock factor 32 (1 ms) and the power-of-two reduction ratios of the frame classes (RT class 1/2: 1 to 512,
    /// RT class 3: 1 to 16); no other reduction ratios.
    /// </summary>
    public static class PNFunctionsDefaultAttributeValues
    {
        public static readonly IList<int> DefaultPnRTSupportedSendClockFactors = new ReadOnlyCollection<int>(new[] { 32 });

        public static readonly IList<int> DefaultPnSuppRRPow12 = new ReadOnlyCollection<int>(new[] { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512 });

        public static readonly IList<int> DefaultPnSuppRRPow3 = new ReadOnlyCollection<int>(new[] { 1, 2, 4, 8, 16 });

        public static readonly IList<int> DefaultPnSuppRRNonPow12 = new ReadOnlyCollection<int>(new int[0]);

        public static readonly IList<int> DefaultPnSuppRRNonPow3 = new ReadOnlyCollection<int>(new int[0]);
    }
}
