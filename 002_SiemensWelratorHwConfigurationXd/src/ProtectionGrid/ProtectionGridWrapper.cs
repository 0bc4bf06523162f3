/*
 * Hosts a protection grid control built by another component and shows it as this control's own
 * content. Initialize resolves a user-control factory by class name through the working context
 * and asks it for the "ProtectionGrid" control. It initializes that control with a
 * PropertyContainer over the given adapters, then moves all of its child controls into this
 * wrapper and remembers the grid among them. Resizing keeps the grid as wide as the wrapper, and
 * disposing releases the inner control and clears the shared icon cache.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Resources;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using UserControl = Siemens.Automation.UI.Controls.UserControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    public class ProtectionGridWrapper : UserControl, IUserControlInit
    {
        #region Variables
        private Siemens.Automation.UI.Controls.Grid.Grid m_Grid;
        private UserControl m_CustomControl;
        private IWorkingContext m_WorkingContext;
        #endregion Variables

        public void Initialize(IList<IPropertyAdapter> propertyAdapters, NameObjectCollection parameters)
        {
            if(null == propertyAdapters)
            {
                throw new ArgumentNullException("propertyAdapters");
            }

            if(null == parameters)
            {
                throw new ArgumentNullException("parameters");
            }

            // The working context has to arrive under the "WorkingContext" key, because the
            // factory is resolved through it.
            m_WorkingContext = parameters["WorkingContext"] as IWorkingContext;
            IUserControlFactory userControlFactory = null;
            const string ProtectionFactoryName = "Siemens.Welrator.HwConfiguration.ModulesFramework.UI.ProtectionAccess.ProtectionAccessControlFactory";
            userControlFactory = m_WorkingContext.DlcResolver.Get<IUserControlFactory>(ProtectionFactoryName);

            object userControl = userControlFactory.CreateUserControl("ProtectionGrid");

            (userControl as ICustomControlInitialize).Initialize(new PropertyContainer(propertyAdapters), parameters);
            m_CustomControl = userControl as UserControl;

            Control.ControlCollection cc = (userControl as UserControl).Controls;

            int index = 0;
            // Adding a control to this.Controls takes it out of its old parent's collection, so cc
            // shrinks on each pass. Index therefore stays 0 until every child has moved, and the
            // children keep their order.
            while(cc.Count > 0)
            {
                Control cd = cc[index];
                this.Controls.Add(cc[index]);

                // If more than one grid is moved, the last one is the one kept for resizing.
                if(cd is Siemens.Automation.UI.Controls.Grid.Grid)
                {
                    m_Grid = cd as Siemens.Automation.UI.Controls.Grid.Grid;
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Only the width follows the wrapper; the height is left to the grid.
            if(m_Grid != null)
                m_Grid.Width = Width;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // The inner control is kept only so that it can be disposed here, since its
                // children were moved into this wrapper.
                if(m_CustomControl != null)
                {
                    m_CustomControl.Dispose();
                    m_CustomControl = null;
                }

                m_Grid = null;
                m_WorkingContext = null;
                ProtectionGridIconCache.ClearImageCache();
            }

            base.Dispose(disposing);
        }


    }
}
