/*
 * Adds layout data to a windowless IUIControl: a content size with a change event, padding,
 * spacing and bounds setting through ILayoutable. The width and height setters both go through
 * ContentSize, so there is a single place that compares values and raises ContentSizeChanged.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
  /// <summary>
  /// Base class for an ILayoutable-IUIControl element in the windowless-framework.
  /// </summary>
  public abstract class AbstractUIControlWindowlessLayoutable : AbstractUIControlWindowless,
                                                                ILayoutable
  {
    #region ILayoutable Members

    public virtual int Index
    {
      // Always 0 unless a subclass overrides it.
      get { return 0; }
    }

    private System.Drawing.Size m_ContentSize;

    public virtual int ContentWidth
    {
      get { return this.m_ContentSize.Width; }
      // Example: with a size of 100x40, setting 120 stores 120x40 and raises the event with old
      // 100x40 and new 120x40.
      set { this.ContentSize = new System.Drawing.Size(value, this.m_ContentSize.Height); }
    }

    public virtual int ContentHeight
    {
      get { return this.m_ContentSize.Height; }
      set { this.ContentSize = new System.Drawing.Size(this.m_ContentSize.Width, value); }
    }

    public virtual System.Drawing.Size ContentSize
    {
      get { return this.m_ContentSize; }
      set
      {
        // Assigning an equal size stores nothing and raises no event.
        if (value != this.m_ContentSize)
        {
          System.Drawing.Size oldSize = this.m_ContentSize;
          this.m_ContentSize = value;
          this.OnContentSizeChanged(new ControlResizeEventArgs(oldSize, this.m_ContentSize));
        }
      }
    }

    public event EventHandler<ControlResizeEventArgs> ContentSizeChanged;

    public virtual System.Windows.Forms.Padding Padding  {get; set;}

    public virtual int Spacing { get; set; }

    #endregion


    /// <summary>
    /// Exposes the parent as an ILayoutable.
    /// </summary>
    public virtual ILayoutable ParentLayoutable
    {
      // Null when there is no parent or the parent is not ILayoutable.
      get { return this.Parent as ILayoutable; }
    }

    protected virtual void OnContentSizeChanged(ControlResizeEventArgs args)
    {
      if (this.ContentSizeChanged != null)
        this.ContentSizeChanged(this, args);
    }

    /// <summary>
    /// Explicit implementation, so it is reachable only through an ILayoutable reference and
    /// forwards unchanged to the base SetBounds.
    /// </summary>
    void ILayoutable.SetBounds(int x, int y, int width, int height)
    {
      base.SetBounds(x, y, width, height);
    }
  }
}
