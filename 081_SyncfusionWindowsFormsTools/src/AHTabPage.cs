using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Syncfusion.Windows.Forms;
using Syncfusion.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Windows.Forms.Tools
{
	/// <summary>
	/// AHTabPage class
	/// </summary>
	[System.ComponentModel.DesignTimeVisibleAttribute(false), 
	Syncfusion.Documentation.DocumentationExcludeAttribute()]
	[System.ComponentModel.ToolboxItem(false)]
	public class AHTabPage : TabPageAdv
	{

		#region Constructors

        /// <summary>
        /// Initializes a new instance of the AHTabPage class.
        /// </summary>
        /// <param name="dhc">Dock State Control</param>
        /// <param name="text">Text for the tab page</param>
        /// <param name="imgindex">image index for the tab page</param>
        public AHTabPage(DockStateControllerBase dhc, string text, int imgindex)
		{
            dhcClient = dhc;
			Text = text;
			ImageIndex = imgindex;
			

			// The counter is shared by every instance and only grows, so each page gets a distinct
			// name such as AHTabPage_1, AHTabPage_2; it is not thread safe.
			nNamingCount++;
			Name = "AHTabPage_" + nNamingCount.ToString();
		}
		#endregion
		
		protected static int nNamingCount = 0;

		#region Services

        /// <summary>
        /// creates default TabData.
        /// </summary>
        /// <returns></returns>
		protected override ITabData  CreateDefaultTabData()
		{
			// Pages use grouped tab data with a padding of 3 pixels on each side.
			TabGroupData group= new TabGroupData();
            group.Padding = new Point(3, 3);
			
			return group;
		}

        /// <summary>
        /// Left empty, so the page never creates its own window handle.
        /// </summary>
        protected override void CreateHandle()
        {                             
        }

        #endregion

        public DockStateControllerBase dhcClient=null;

        protected override void Dispose(bool bdisposing)
        {
            if (bdisposing)
            {
                if (this.dhcClient != null)
                {
                    // Dropping the controller link on dispose lets the page stop holding it alive.
                    this.dhcClient = null;
                }
            }
            base.Dispose(bdisposing);
        }
	}
}
