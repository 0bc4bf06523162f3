/*
 * Adapts a WinForms UserControl to the IUIControl interface, so windowed controls can sit in the
 * same tree as other IUIControl implementations. The static helpers at the top do the work: they
 * turn a ControlCollection into IUIControl objects, wrapping any child that does not implement
 * IUIControl, and turn an IUIControl back into a Control through the object itself or its
 * Instance. The instance members pass this.Controls to those helpers or call UserControl methods
 * such as DrawToBitmap and PointToScreen. Members tied to windowless behaviour either throw
 * NotSupportedException or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
  /// <summary>
  /// abstract base class for UIControls within the HE.NET component
  /// </summary>
  public abstract class AbstractUIControlNonWindowless : System.Windows.Forms.UserControl,
                                                         IUIControl
  {
    #region ChildControl Utils

    /// <summary>
    /// Builds a new list on every call, in Controls order, so wrapper objects differ between calls.
    /// A null control gives null rather than an empty list.
    /// </summary>
    static public System.Collections.Generic.List<IUIControl> CreateChildControlCollection(Control control)
    {
      if (control == null)
        return null;

      List<IUIControl> controls = new System.Collections.Generic.List<IUIControl>();

      int controlsCount = control.Controls.Count;
      for (int i = 0; i < controlsCount; i++)
      {
        Control ctrl = control.Controls[i];
        controls.Add(ctrl as IUIControl ?? new UIControlNonWindowlessWrapper(ctrl));
      }
      return controls;
    }

    /// <summary>
    /// A null child gives -1, and so does a child that is not in the collection, because
    /// ControlCollection.IndexOf returns -1. A child whose Instance is not a Control throws.
    /// </summary>
    static public int FindChildIndex(IUIControl child, System.Windows.Forms.Control.ControlCollection controls)
    {
      if (controls == null)
        throw new ArgumentNullException("controls");
      if (child == null)
        return -1;
      System.Windows.Forms.Control control = child.Instance as System.Windows.Forms.Control;
      if (control == null)
        throw new ArgumentException("The passed child must represent a winform control");

      return controls.IndexOf(control);
    }

    private static Control ExtractWinFormControl(IUIControl control)
    {
      // Tries the object itself first and then its Instance, so both Control subclasses and
      // wrapper objects resolve to the underlying Control.
      Control result = control as Control ?? control.Instance as Control;
      if (result == null)
        throw new ArgumentException("The passed control is no WinformControl!");
      return result;
    }

    static public void RemoveUIControlfromCollection(IUIControl control, System.Windows.Forms.Control.ControlCollection controls)
    {
      // A null collection throws, but a null control is ignored.
      if (controls == null)
        throw new ArgumentNullException("controls");
      if (control != null)
        controls.Remove(ExtractWinFormControl(control));
    }

    static public void AddUIControlToCollection(IUIControl control, System.Windows.Forms.Control.ControlCollection controls)
    {
      // Same contract as the remove helper: a null collection throws and a null control is a
      // no-op.
      if (controls == null)
        throw new ArgumentNullException("controls");
      if (control != null)
        controls.Add(ExtractWinFormControl(control));
    }
    #endregion

    #region IUIControl Members

    public ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }

    // not supported for non-windowless
    public Func<Point, Point> PointToScreenCalculator
    {
      // Both accessors throw, so any code that assigns this calculator on a child of this type
      // fails.
      get { throw new NotSupportedException(); }
      set { throw new NotSupportedException(); }
    }

    public virtual IUIControl ParentUIControl
    {
      get
      {
        Control parent = this.Parent;
        // Creates a new wrapper on each read, so two reads are never reference-equal.
        return parent == null ? null : new UIControlNonWindowlessWrapper(parent);
      }
    }

    public void RemoveUIControl(IUIControl control)
    {
      RemoveUIControlfromCollection(control, this.Controls);
    }

    public object Instance
    {
      get { return this; }
    }

    public void AddUIControl(IUIControl control)
    {
      AddUIControlToCollection(control, this.Controls);
    }

    public IList<IUIControl> ChildControls
    {
      // Recomputed on every access through the static helper. Changes made to the returned list do
      // not affect Controls.
      get { return CreateChildControlCollection(this); }
    }

    public int GetChildIndex(IUIControl child)
    {
      return FindChildIndex(child, this.Controls);
    }

    public IUIControl ActiveUIControl
    {
      get
      {
        Control active = this.ActiveControl;
        // Creates a new wrapper around ActiveControl on each read, or returns null when no child
        // is active.
        return active == null ? null : new UIControlNonWindowlessWrapper(active);
      }
    }

    public void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetRectangle)
    {
      DrawToBitmap(bmp, targetRectangle);
    }

    /// <summary>
    /// Returning false reports that nothing was painted.
    /// </summary>
    public bool PaintElementAndChildren(System.Drawing.Rectangle targetBounds, Graphics g, PaintEventArgs p)
    {
      // not implemented - will be triggered for non-windowless-based controls (e.g. <button>).
      return false;
    }

    /// <summary>
    /// Point relative to the host element. Does not support GetChilds etc.
    /// </summary>
    public Point LocationToHostElement
    {
      get { throw new NotSupportedException("There is no HostElement."); }
    }

    /// <summary>
    /// Calculates a point in screen relative coordinates. Does not support overriding because unused so far.
    /// </summary>
    public Point CalculatePointToScreen(Point point)
    {
      return PointToScreen(point);
    }

    /// <summary>
    /// No need for dummy edit because no windows or accessiblity hook.
    /// </summary>
    public void Activate()
    { }

    /// <summary>
    /// No need for dummy edit because no windows or accessiblity hook.
    /// </summary>
    public void Deactivate()
    { }

    /// <summary>
    /// Does nothing for an AbstractUIControlNonWindowless
    /// </summary>
    public bool WindowlessActivated { get; set; }

    /// <summary>
    /// A stored flag that no code in this class reads.
    /// </summary>
    public bool WindowlessMode { get; set; }

    #endregion
  }
}
