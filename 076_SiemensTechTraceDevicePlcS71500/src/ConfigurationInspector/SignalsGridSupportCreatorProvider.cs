/*
 * Creates the set of support objects that make up the signal grid: layout, browsing, columns, drag
 * and drop, tool tips, custom view data and context menu. The view, signal line collection,
 * working context and default object passed to the constructor are stored and passed on to the
 * supports that need them. Browsing and drag and drop each get their own RelationBrowsableProvider
 * built from the same relation names, so both walk the signal lines the same way.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Clipboard;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Editor.Common.Browsing;
using Siemens.TechTrace.Editor.Common.ViewModel;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector{
    class SignalsGridSupportCreatorProvider : AbstractSupportCreatorProvider
    {   
        /// <summary>
        /// Root collection shown by the grid; shared by the browsing and drag-drop supports.
        /// </summary>
        private readonly SignalsLineCollection m_SignalsLines;
        private readonly IWorkingContext m_WorkingContext;
        private readonly IServiceProvider m_View;
        /// <summary>
        /// Passed on as the default drop target when a drop point holds no browsable object.
        /// </summary>
        private readonly IBrowsable m_DefaultObject;

        /// <summary>
        /// Menu id handed to the context menu support, which passes it to the menu service.
        /// </summary>
        private readonly string m_MenuId = "Siemens.TechTrace.Editor.Configuration.Views.ConfigurationId";
        /// <summary>
        /// View id handed to the drag-drop support, which wraps it in a ViewDescription for each
        /// drop.
        /// </summary>
        private readonly string m_ViewId = "DEFAULT";

        public SignalsGridSupportCreatorProvider(IServiceProvider view, SignalsLineCollection signalsLines, IWorkingContext context, IBrowsable defaultObject)
        {
            this.m_View = view;
            this.m_SignalsLines = signalsLines;
            this.m_WorkingContext = context;
            this.m_DefaultObject = defaultObject;
        }




        #region OnCreateXXXXSupport

        /// <see cref="AbstractSupportCreatorProvider.OnCreateInitializationSupport()"/>
        protected override IInitializationSupport OnCreateInitializationSupport()
        {           
            return new SignalsGridInitialisationSupport();
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateBrowsingSupport()"/>
        protected override IBrowsingSupport OnCreateBrowsingSupport()
        {
            // Children are reached through the "Signals" relation and parents through "Parent",
            // laid out as a horizontal hierarchy.
            RelationBrowsableProvider provider = new RelationBrowsableProvider(new[] { "Signals" }, new[] { "Parent" });
            return new StandardBrowsingSupport(m_SignalsLines, provider, ViewDataStructure.HorizontalHierarchy);
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateColumnSupport()"/>
        protected override IColumnSupport OnCreateColumnSupport()
        {
            return new SignalsGridColumnSupport();
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateDragDropSupport()"/>
        protected override IDragDropSupport OnCreateDragDropSupport()
        {
            // Uses the same relation names as the browsing support at 585; changing one without
            // the other makes drag and drop walk different relations than the grid shows.
            RelationBrowsableProvider provider = new RelationBrowsableProvider(new[] { "Signals" }, new[] { "Parent" });
            return new SignalGridDragDropSupport(m_WorkingContext, m_ViewId, provider, m_SignalsLines, m_DefaultObject);
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateToolTipSupport()"/>
        protected override IToolTipSupport OnCreateToolTipSupport()
        {
            return new StandardToolTipSupport();
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateCustomViewDataSupport()"/>
        protected override ICustomViewDataSupport OnCreateCustomViewDataSupport()
        {
            return new ViewDataSupport();
        }

        /// <see cref="AbstractSupportCreatorProvider.OnCreateContextMenuSupport()"/>
        protected override IContextMenuSupport OnCreateContextMenuSupport()
        {
            // Gets the view to read the selection from and the fixed menu id.
            return new SignalGridContextMenuSupport(this.m_View, this.m_MenuId);
        }
        #endregion
    }
}
