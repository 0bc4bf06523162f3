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

        /// <summary>The property container the pages added by <see cref="AddXml(System.Xml.XmlNode)"/> show.</summary>
        public object PropertyContainer { get; private set; }

        public void InitializePropertyContainer(object propertyContainer)
        {
            PropertyContainer = propertyContainer;
        }

        /// <summary>Adds a page described by the XML over the initialized property container.</summary>
        public void AddXml(System.Xml.XmlNode description)
        {
            AddXml(description, null);
        }

        public bool AllowTreeViewRunTimeDatabinding { get; set; }

        public bool PropertyViewOutLine { get; set; }

        public object ScrollBarCustomizer { get; set; }

        public bool ShowTree { get; set; }

        public object SplitterMaximumPositionLabel { get; set; }

        public object SplitterMinimumPositionLabel { get; set; }

        public bool ToolTipRequired { get; set; }

        public object TreeSelectedNode { get; set; }
    }
}
