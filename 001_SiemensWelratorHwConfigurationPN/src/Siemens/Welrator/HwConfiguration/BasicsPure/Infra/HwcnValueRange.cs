namespace Siemens.Welrator.HwConfiguration.BasicsPure.Infra
{
    /// <summary>
    /// A range of values a property may take, both ends included (an end not given: null).
    /// </summary>
    public class HwcnValueRange
    {
        public HwcnValueRange(long? minValue, long? maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public long? MinValue { get; }

        public long? MaxValue { get; }
    }
}
