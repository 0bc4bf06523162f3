/*
 * Extends the DevExpress bar manager so that subscribers can veto keyboard shortcuts, and so that
 * clicks in a toolbar list menu update a bar's custom visibility. Both constructors go through
 * InitManager, which stores the context, installs a tooltip controller, turns off user
 * customization and hooks two manager events. ShortcutItemClick is cancelled whenever
 * IgnoreShortcuts returns true. PressedLinkChanged attaches click and dispose handlers to the
 * links of a pressed BarToolbarsListItem. A click takes the BarX from the item's Tag and stores
 * the state that IBarManagerCreator, looked up through the context, returns for it.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.Utils.Serializing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
	/// <summary>
	/// ToolBarManagerX is the visual manager for toolbars that allows the toolbar to be
	/// skinned and themed. The Hmi Toolbar objects interact with the ToolBarManagerX to
	/// enable skinning and theming
	/// </summary>
	public class BarManagerX : DevExpress.XtraBars.BarManager, IBarManagerX
	{
		#region Define

		/// <summary>
		/// A handler receives the shortcut as a string and returns true to cancel it.
		/// </summary>
		public delegate bool ToolBarIgnoreShortsCutsEvent(string shortCut);

		#endregion // Define


		#region ToolBarManagerX members

		public const string MANAGER_NAME = "MainManagerX";

		/// <summary>
		/// Set by InitManager and read only when a toolbar list entry is clicked; if it is null,
		/// those clicks change nothing.
		/// </summary>
		private IContext context;

		public string ManagerName = String.Empty;

		#endregion ToolBarManagerX members


		#region Public Constructors

		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor where root container is not supplied
		/// </summary>
		public BarManagerX(IContext context)
        {
            InitManager(context);
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor where container is supplied
		/// </summary>
		/// <param name="container"></param>
		public BarManagerX(System.ComponentModel.IContainer container, IContext context)
			:base(container)
        {
            InitManager(context);
		}

		#endregion Public Constructors

        public event ToolBarIgnoreShortsCutsEvent IgnoreShortCutEvent;

        public bool IgnoreShortcuts(string shortCut)
        {
			// With no subscribers the shortcut is never ignored. With several subscribers, the
			// value from the last one invoked is returned.
			if (IgnoreShortCutEvent != null)
			{
				bool retVal = IgnoreShortCutEvent(shortCut);
				return retVal;
			}
			return false;
        }

        #region IBarManagerX Member

        /// <summary>
        /// These explicit interface members forward to the manager's own SelectionInfo and
        /// ProcessLinkAccelerator, so callers that hold only IBarManagerX can reach them.
        /// </summary>
        DevExpress.XtraBars.ViewInfo.BarSelectionInfo IBarManagerX.SelectionInfo 
        {
            get
            {
                return this.SelectionInfo;
            }
        }

        bool IBarManagerX.ProcessLinkAccelerator(System.Windows.Forms.Keys keyCode)
        {
            return this.ProcessLinkAccelerator(keyCode);
        }

        #endregion

		//---------------------------------------------------------------------
		public override void SaveLayoutToXml(string xmlFile)
		{
			 // Saves through SaveLayoutCore with XmlXtraSerializerX rather than the base class's
			 // default XML serializer.
			 base.SaveLayoutCore(new XmlXtraSerializerX(),xmlFile);
		}

        private void InitManager(IContext context)
        {
	        this.context = context;

            this.ToolTipController = new global::Startup.Common.UI.Controls.ToolTipControllerX();
            this.AllowCustomization = false;
            // Setting Cancel to true stops the shortcut from running its item's click.
            this.ShortcutItemClick += new DevExpress.XtraBars.ShortcutItemClickEventHandler(
                delegate(object s, DevExpress.XtraBars.ShortcutItemClickEventArgs e)
                {
                    e.Cancel = IgnoreShortcuts(e.Shortcut.ToString());
                }
                );
            this.PressedLinkChanged += new DevExpress.XtraBars.HighlightedLinkChangedEventHandler(
                delegate(object s, DevExpress.XtraBars.HighlightedLinkChangedEventArgs e)
            {
                // Each time a toolbar list item is pressed, its current item links get the click
                // handler attached. Any earlier copy is detached first, so one click runs
                // BarToolbarsListItem_ItemClick once.
                DevExpress.XtraBars.BarToolbarsListItem t = e?.Link?.LinkedObject as DevExpress.XtraBars.BarToolbarsListItem;
                if (t != null)
                {
                    foreach (DevExpress.XtraBars.BarItemLink link in t.ItemLinks)
                    {
                        link.Item.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.BarToolbarsListItem_ItemClick);
                        link.Item.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarToolbarsListItem_ItemClick);
                    }
                    // The dispose handler is also removed before it is added, so each list item
                    // keeps a single dispose subscription however often it is pressed.
                    t.Disposed -= new System.EventHandler(this.BarToolbarsListItem_Disposed);
                    t.Disposed += new System.EventHandler(this.BarToolbarsListItem_Disposed);
                }
            }
            );
        }

        /// <summary>
        /// Detaches the click handler from every link the list holds when it is disposed.
        /// </summary>
        private void BarToolbarsListItem_Disposed(object disposeSender, System.EventArgs disposeArgs)
        {
            if (disposeSender is DevExpress.XtraBars.BarToolbarsListItem t2)
                foreach(DevExpress.XtraBars.BarItemLink link2 in t2.ItemLinks)
                    link2.Item.ItemClick -= new DevExpress.XtraBars.ItemClickEventHandler(this.BarToolbarsListItem_ItemClick);
        }

        private void BarToolbarsListItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Only entries whose Tag holds a BarX are handled; any other Tag is ignored.
            var barx = e.Item.Tag as BarX;
            if (barx != null)
            {
                var manager = context?.GetService(typeof(Siemens.Welrator.Hmi.Utah.Framework.IBarManagerCreator)) as Siemens.Welrator.Hmi.Utah.Framework.IBarManagerCreator;
                if (manager != null)
                {
                    // Passes the bar's current VisibleState and stores the creator's result in
                    // CustomVisibleState; if the service is missing, nothing is stored.
                    barx.CustomVisibleState = manager.SetResourceCustomState(barx, barx.VisibleState);
                }
            }
        }
    }
}
