using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Syncfusion.Windows.Forms;
using Syncfusion.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// AHTabControlBase class
	/// </summary>
	[System.ComponentModel.ToolboxItem(false),
	System.ComponentModel.DesignTimeVisibleAttribute(false), 
	Syncfusion.Documentation.DocumentationExcludeAttribute()]
	public class AHTabControlBase : TabControlAdv
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of AHTabControlBase class
		/// </summary>
		public AHTabControlBase()
		{
		}
		#endregion

		protected override void Init()
		{
			// The panel data must be set before the base initialization runs so the base uses the
			// auto-hide layout.
			TabPanelData= new AHTabPanelData(this);
			// Clicking a tab does not move focus to the control.
			FocusOnTabClick=false;
			base.Init ();
		}

		#region Properties
		/// <summary>
		/// Gets the tab data collection
		/// </summary>
		public TabDataCollection TabsData
		{
			get
			{
				return TabPanelData.TabsData;
			}
		}
		#endregion


		#region Services
		protected override void RendererChanged(TabPanelRenderer rendererNew)
		{
			// Only multiline mode keeps the given renderer; a single row always uses the auto-hide
			// renderer.
			if(TabPanelData.Multiline)
				base.RendererChanged (rendererNew);
			else
				base.RendererChanged (new AHTabRenderer(this));
		}

		#endregion


        #region Public Members
        /// <summary>
        /// Gets the client rectangle of the itemto the docked control</summary>
        /// <param name="tabIndex">Tabindex</param>
        /// <param name="groupIndex">group index</param>
        /// <returns>Rectangle</returns>
        public Rectangle GetGroupItemRect(int tabIndex, int groupIndex)
        {
            AHTabRenderer Draw = this.Renderer as AHTabRenderer;
            // When another renderer is active, such as in multiline mode, no item area is known
            // and an empty rectangle is returned.
            if (Draw == null)
                return Rectangle.Empty;
            return Rectangle.Round(Draw.GetGroupItemRect(tabIndex, groupIndex));
        }
        #endregion
	}

}
