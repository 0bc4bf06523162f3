namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>An attribute value of an initializer and whether a consumer has applied it.</summary>
    public class InitializerAttributeData
    {
        public InitializerAttributeData(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public bool IsHandled { get; set; }
    }
}
