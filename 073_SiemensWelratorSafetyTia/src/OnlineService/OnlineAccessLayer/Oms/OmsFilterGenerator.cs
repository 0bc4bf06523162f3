using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Makes the explore filters of the failsafe objects on the device. The caller owns and
    /// disposes each filter.
    /// </summary>
    internal class OmsFilterGenerator
    {
        /// <summary>
        /// The class of the failsafe control object (the class its object is created with).
        /// </summary>
        private const uint FailsafeControlClassRid = 7842u;

        /// <summary>
        /// A filter that selects the objects of the failsafe control class.
        /// </summary>
        public Filter GenerateFailsafeControlFilter()
        {
            var filter = new Filter
            {
                AID = new Aid(),
                Operation = FilterOperation.IsClass
            };
            filter.OperationValue.SetValue(new Rid(FailsafeControlClassRid));
            return filter;
        }
    }
}
