using System;
using System.Drawing;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.TabbedControl
{
  /// <summary>
  /// Class for keeping information about one <i>Tab Page</i>
  /// </summary>
  public class TabbedClass : IDisposable
  {
    #region Declarations

    /// <summary>
    /// Default offset
    /// </summary>
    int defOffset = 4;

    private string nameTab = string.Empty;
    private string tabID = string.Empty;
    private TabbedControl parentControl = null;
    private Icon iconTab = null;
    private Image imageTab = null;
    private Image imageIcon = null;
    private Image imageActiveTab = null;
    private int widthTab = 0;
    private Rectangle rectangleTab = new Rectangle();

    #endregion

    #region Interface

    /// <summary>
    /// Class constructor
    /// </summary>
    public TabbedClass(string tabID, string nameTab, TabbedControl parentControl)
    {
      this.tabID = tabID;
      this.nameTab = nameTab;
      this.parentControl = parentControl;
    }

    /// <summary>
    /// Gets image from the inactive <i>Tab Page</i>
    /// </summary>
    public Image ImageTab
    {
      get { return (imageTab); }
    }

    /// <summary>
    /// Gets image from the active <i>Tab Page</i>
    /// </summary>
    public Image ImageActiveTab
    {
      get { return (imageActiveTab); }
    }


    /// <summary>
    /// Gets or sets the name of <i>Tab Page</i>
    /// </summary>
    public string NameTab
    {
      get { return (nameTab); }
      set { nameTab = value; }
    }

    /// <summary>
    /// Gets or sets the identifier of <i>Tab Page</i>
    /// </summary>
    public string TabID
    {
      get { return (tabID); }
      set { tabID = value; }
    }

    /// <summary>
    /// Gets or sets icon of a <i>Tab Page</i>
    /// </summary>
    public Icon IconTab
    {
      get { return (iconTab); }
      set
      {
        iconTab = value;

        // Releases the previous bitmap before a new icon image is drawn.
        if (imageIcon != null)
        {
          imageIcon.Dispose();
          imageIcon = null;
        }

        // Draw a new icon if it exists
        if (iconTab != null)
        {
          // ... Create a new icon and place it into an ordinary Image
          imageIcon = new Bitmap(16, 16);
          Graphics gfx = Graphics.FromImage(imageIcon);
          gfx.DrawIcon(value, 0, 0);
          gfx.Dispose();
        }
      }
    }

    /// <summary>
    /// Calculated rectangle for a tab
    /// </summary>
    public Rectangle RectangleTab
    {
      get { return (rectangleTab); }
      set { rectangleTab = value; }
    }

    /// <summary>
    /// Gets or sets calculated width of a <i>Tab Page</i>
    /// </summary>
    public int WidthTab
    {
      get { return (widthTab); }
      set { widthTab = value; }
    }

    /// <summary>
    /// Gets width of the name of a <i>Tab Page</i>
    /// </summary>
    public int WidthName
    {
      get { return (TextWidth(nameTab)); }
    }

    /// <summary>
    /// Creates new images representing <i>Active Page</i> and <i>Inactive Page</i>
    /// </summary>
    public void SetNewImages()
    {
      // Previous images are released before being replaced so their GDI resources do not pile up.
      if (imageActiveTab != null)
        imageActiveTab.Dispose();

      if (imageTab != null)
        imageTab.Dispose();

      // widthTab must be set before this, or both images are null.
      imageActiveTab = DrawTab(true);
      imageTab = DrawTab(false);
    }

    /// <summary>
    /// Release resources
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);				// get rid from ~() warning
    }

    /// <summary>
    /// Release resources
    /// </summary>
    protected virtual void Dispose(bool bDisposing)
    {
      if (bDisposing)
      {
        if (imageTab != null)
        {
          imageTab.Dispose();
          imageTab = null;
        }

        if (imageActiveTab != null)
        {
          imageActiveTab.Dispose();
          imageActiveTab = null;
        }

        if (imageIcon != null)
        {
          imageIcon.Dispose();
          imageIcon = null;
        }
      }
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Calculates the width of the title string with a bold font
    /// </summary>
    /// <param name="strName">Name to chceck</param>
    /// <returns>Width of the string with bold font</returns>
    private int TextWidth(string strName)
    {
      int nWidth = 0;

      // Measured with the bold active font so the width also fits the wider active rendering;
      // parentControl must be set.
      using (Graphics gfx = parentControl.CreateGraphics())
      {
        //Measure the size of the string when it is rendered in the active font.
        SizeF sz = gfx.MeasureString(strName, parentControl.FontActive);

        nWidth = (int)Math.Round(sz.Width);
      }

      return (nWidth);
    }


    /// <summary>
    /// Gets shorten tile of the <i>Tab Page</i>
    /// </summary>
    /// <param name="g">Graphics Object</param>
    /// <param name="strItem">String to draw</param>

    private string Title3dotString(Graphics g, int colWidth, string strItem)
    {
      // Adjust string to column width
      string strTmp = strItem + " ...";

      //Prepare drawing string
      StringFormat sf = new StringFormat();
      sf.FormatFlags = StringFormatFlags.FitBlackBox;
      sf.Dispose();

      //Get an object that measures the size of the string
      SizeF sz1 = g.MeasureString(strItem, this.parentControl.FontActive);
      SizeF sz2 = g.MeasureString(strTmp, this.parentControl.FontActive);
      // The suffix is added only when the bare title is too wide; a title that fits is returned
      // unchanged.
      if (sz1.Width > colWidth)
      {
        // Drops one title character per pass, the one just before the four-character " ..."
        // suffix, until the text fits. Example: "Alarms ..." loses the 's' at index 6 and becomes
        // "Alarm ...".
        while (sz2.Width > colWidth)
        {
          // Guards Remove: below four characters the index Length - 4 would be negative, so the
          // title collapses to "..." alone.
          if (strTmp.Length >= this.defOffset)
            strTmp = strTmp.Remove(strTmp.Length - this.defOffset, 1);
          else
            return ("...");

          sz2 = g.MeasureString(strTmp, parentControl.FontActive);
        }

        return (strTmp);
      }

      return (strItem);

    }


    /// <summary>
    /// Creates image representing the specified <i>Tab Page</i>
    /// </summary>
    /// <param name="bActive"></param>
    /// <returns>Created image</returns>
    private Image DrawTab(bool bActive)
    {
      Image imageTmp = null;

      // Avoid O/Rm
      if (this.widthTab > 0)
      {
        // Allocate the space for a new image
        imageTmp = new Bitmap(this.widthTab, 20);

        // Calculates region for text
        int nIconWidth = (imageIcon == null) ? 2 : imageIcon.Width;
        // Text area excludes a 4 px margin and the icon, or 2 px without one. Example: width 100
        // with a 16 px icon leaves 80 px.
        int nTextRectWidth = this.widthTab - 4 - nIconWidth;

        // Draw the tab
        using (Graphics g = Graphics.FromImage(imageTmp))
        {
          // Measured on the tab's own Graphics so that trimming matches the drawn result.
          string strTitle = (nTextRectWidth > 0) ? Title3dotString(g, nTextRectWidth, nameTab) : string.Empty;

          g.Clear(bActive ? Colors.TabPanelBackgroundActive : Colors.TabPanelBackgroundInactive);
          // When the tab is no wider than icon plus margin, there is no room for the title either,
          // so it is dropped.
          if (this.widthTab > (nIconWidth + 4))
          {
            // Draw icon fully
            if (imageIcon != null)
              g.DrawImage(imageIcon, 4, 1);
          }
          else
          {
            // Do not draw any icon at all
            strTitle = string.Empty;
          }

          if ((strTitle != null) && (strTitle != string.Empty))
          {
            using (SolidBrush fontColor = new SolidBrush(bActive ? Colors.TabPanelForegroundActive : Colors.TabPanelForegroundInactive))
            {
              // defOffset is also the text's vertical offset here, so changing it moves the text
              // as well as the trim position.
              g.DrawString(strTitle, (bActive) ? this.parentControl.FontActive : this.parentControl.Font,
                                            fontColor, 4 + nIconWidth, defOffset);
            }
          }

          // Draw a border around the tab
          DrawBorderTab(imageTmp, bActive);
        }
      }

      return (imageTmp);
    }

    /// <summary>
    /// Draws a border around inactive or active tab
    /// </summary>
    /// <param name="imageTab">Image to paint</param>
    private void DrawBorderTab(Image imageTab, bool bActive)
    {
      // For inactive tabs the pens swap roles: pnActiveShadow carries the inactive border colour
      // and pnActive the shadow colour.
      using (Graphics g = Graphics.FromImage(imageTab))
      using (Pen pnActiveShadow = new Pen((bActive) ? Colors.TabPanelBorderActiveShadow : Colors.TabPanelBorderInactive))
      using (Pen pnActive = new Pen((bActive) ? Colors.TabPanelBorderActive : Colors.TabPanelBorderActiveShadow))

      {
        // Mode top
        if (bActive)
        {
          if (parentControl.ModeDraw == true)
          {
            // The last pixel row and column are Height - 1 and Width - 1, so edges are drawn there
            // to remain visible.
            g.DrawLine(pnActiveShadow, 0, imageTab.Height - 1, imageTab.Width, imageTab.Height - 1);
            g.DrawLine(pnActiveShadow, imageTab.Width - 1, 0, imageTab.Width - 1, imageTab.Height);
            g.DrawLine(pnActive, 0, 0, 0, imageTab.Height);
          }
          else
          {
            g.DrawLine(pnActiveShadow, imageTab.Width - 1, 0, imageTab.Width - 1, imageTab.Height);
            g.DrawLine(pnActive, 0, 0, imageTab.Width, 0);
            g.DrawLine(pnActive, 0, 0, 0, imageTab.Height);
          }
        }
        else
        {
          if (parentControl.ModeDraw == true)
          {
            g.DrawLine(pnActive, 0, 0, imageTab.Width, 0);
            g.DrawLine(pnActiveShadow, imageTab.Width - 1, 3, imageTab.Width - 1, imageTab.Height - 2);
          }
          else
          {
            using (Pen myPen1 = new Pen(Colors.TabPanelBorderInactive))
            {
              g.DrawLine(myPen1, 0, imageTab.Height - 1, imageTab.Width, imageTab.Height - 1);
            }
            g.DrawLine(pnActiveShadow, imageTab.Width - 1, 2, imageTab.Width - 1, imageTab.Height - 3);
          }
        }
      }
    }

    #endregion
  }
}
