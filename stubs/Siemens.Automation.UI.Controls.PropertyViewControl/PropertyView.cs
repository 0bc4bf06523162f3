// Stands in for the host framework's Siemens.Automation.UI.Controls.PropertyViewControl.PropertyView.
namespace Siemens.Automation.UI.Controls.PropertyViewControl
{
    public class PropertyView : System.Windows.Forms.UserControl
    {
        /// <summary>The property pages described by the XML, over the objects they show.</summary>
        public System.Collections.Generic.List<System.Tuple<System.Xml.XmlNode, System.Collections.Generic.IReadOnlyDictionary<string, object>>> Pages { get; } =
            new System.Collections.Generic.List<System.Tuple<System.Xml.XmlNode, System.Collections.Generic.IReadOnlyDictionary<string, object>>>();

        public void AddXml(System.Xml.XmlNode description, System.Collections.Generic.IReadOnlyDictionary<string, object> targets)
        {
            Pages.Add(System.Tuple.Create(description, targets));
        }
    }
}
