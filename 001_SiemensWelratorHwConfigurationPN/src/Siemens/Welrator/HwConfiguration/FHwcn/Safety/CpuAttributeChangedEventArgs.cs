namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// An attribute of a CPU changed: its name, the old and the new value, and the mode of the change ("undo" when an
    /// undo set it back).
    /// </summary>
    public class CpuAttributeChangedEventArgs : System.EventArgs
    {
        public CpuAttributeChangedEventArgs(string attributeName, object attributeOldValue, object attributeNewValue, string mode)
        {
            AttributeName = attributeName;
            AttributeOldValue = attributeOldValue;
            AttributeNewValue = attributeNewValue;
            Mode = mode;
        }

        public string AttributeName { get; }

        public object AttributeOldValue { get; }

        public object AttributeNewValue { get; }

        public string Mode { get; }
    }
}
