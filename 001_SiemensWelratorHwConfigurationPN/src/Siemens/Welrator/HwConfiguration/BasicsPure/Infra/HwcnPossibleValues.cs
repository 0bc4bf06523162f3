using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.BasicsPure.Infra
{
    /// <summary>
    /// The values a property may take, as ranges of numbers.
    /// </summary>
    public class HwcnPossibleValues
    {
        public IList<HwcnValueRange> Ranges { get; } = new List<HwcnValueRange>();
    }
}
