namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// An attribute of a periphery module changed: the module, the attribute's name, the old and the new value, and the
    /// mode of the change ("undo" when an undo set it back).
    /// </summary>
    public class PeripheryAttributeChangedEventArgs : System.EventArgs
    {
        public PeripheryAttributeChangedEventArgs(Siemens.Automation.ObjectFrame.ICoreObject periphery, string attributeName, object attributeOldValue, object attributeNewValue, string mode)
        {
            Periphery = periphery;
            AttributeName = attributeName;
            AttributeOldValue = attributeOldValue;
            AttributeNewValue = attributeNewValue;
            Mode = mode;
        }

        public Siemens.Automation.ObjectFrame.ICoreObject Periphery { get; }

        public string AttributeName { get; }

        public object AttributeOldValue { get; }

        public object AttributeNewValue { get; }

        public string Mode { get; }
    }
}
