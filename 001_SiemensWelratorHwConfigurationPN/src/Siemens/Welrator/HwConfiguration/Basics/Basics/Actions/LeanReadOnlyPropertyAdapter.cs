namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>An attribute of a lean object shown read-only under its own name (e.g. "TypeName", "OrderNumber", "FwVersion").</summary>
    public class LeanReadOnlyPropertyAdapter : LeanAttributePropertyAdapter
    {
        public LeanReadOnlyPropertyAdapter(object propertyOwner, ILeanConfigObject context, string attributeName)
            : base(propertyOwner, context, typeof(string), attributeName, attributeName)
        {
            ReadOnly = true;
        }

        public override object PropertyValue
        {
            get => base.PropertyValue?.ToString() ?? string.Empty;
            set { }
        }
    }
}
