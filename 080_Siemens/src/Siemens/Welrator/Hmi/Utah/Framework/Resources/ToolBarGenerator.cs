using System;
using System.Collections;
using System.Data;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// Makes the tool bars of a snap-in's description: each "toolbar" element gives a BarX, each of its
    /// "button" elements a MenuItemX on it, their properties set from the elements' children.
    /// </summary>
    [UtahSnapInServiceAttribute]
    [UtahGlobalAttribute]
    public class ToolBarGenerator : IResourceGenerator, ILoadable
    {
        private IContext context;
        private PropertySetter propertySetter = new PropertySetter();

        /// <summary>
        /// Generate the tool bars of the description named by the resource manager's base name
        /// (as MenuGenerator reads it: "A.B.FontSnapIn" gives "FontSnapIn.xml").
        /// </summary>
        public IResource[] Generate(IContext commandContext, System.Resources.ResourceManager rm, DataSet dataSet)
        {
            if (dataSet != null || rm == null)
            {
                return null;
            }
            string[] splitNames = rm.BaseName.Split('.');
            XmlNodeList toolBarNodes = new XmlDataSupplier().FilterNodes(splitNames[splitNames.Length - 1] + ".xml", "toolbar");
            // The bars join the frame's bar manager where the context has one.
            BarManagerX barManager = (context.GetService(typeof(IBarManagerCreator)) as IBarManagerCreator)?.Manager as BarManagerX;
            ArrayList resources = new ArrayList();
            foreach (XmlNode toolBarNode in toolBarNodes)
            {
                BarX bar = new BarX(barManager, this);
                propertySetter.CreateBarUsingNode(toolBarNode, bar);
                bar.ConnectToolBar(commandContext);
                resources.Add(bar);
                foreach (XmlNode buttonNode in toolBarNode.SelectNodes("button"))
                {
                    MenuItemX button = new MenuItemX(this) { Manager = barManager };
                    propertySetter.CreateButtonUsingNode(buttonNode, button);
                    button.ConnectMenuItem(commandContext);
                    bar.AddItem(button);
                    resources.Add(button);
                }
            }
            return (IResource[])resources.ToArray(typeof(IResource));
        }

        #region NotImplemented Methods

        public object Generate(string descriptionFile)
        {
            return null;
        }

        public object Generate(string resourceName, string descriptionFile)
        {
            return null;
        }

        public object Generate(string resourceName, string parentName, CommandEventHandler handler, string descriptionFile)
        {
            return null;
        }

        public void Remove(IResource target)
        {
        }

        public void Remove(string resourceName, Type destinationID)
        {
        }
        #endregion //NotImplemented Methods

        #region IComponent Interface

        /// <summary>
        /// Attach method called upon loading.
        /// </summary>
        public bool Attach(IContext context)
        {
            this.context = context;
            // The instance registers itself as the tool bar resource service when it is attached.
            this.context.AddService(typeof(IToolBarResource), this);
            return true;
        }

        public void PostAttach()
        {
        }

        public PreDetachResult PreDetach(bool canCloseQuery)
        {
            return PreDetachResult.Ok;
        }

        public void Detach()
        {
        }
        #endregion //IComponent Interface
    }
}
