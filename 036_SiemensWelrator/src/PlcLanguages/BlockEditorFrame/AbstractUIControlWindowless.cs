using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
  /// <summary>
  /// Base class for an IUIControl element in the windowless-framework.
  /// </summary>
  public abstract class AbstractUIControlWindowless : UIElement,
                                                      IUIControl
  {
    #region ChildControl Utils


    /// <summary>
    /// Same contract as the window-based version: null in gives null out, and the result has one
    /// entry per child in the same order.
    /// </summary>
    static public List<IUIControl> CreateChildControlCollection(UIElement element)
    {
      if (element == null)
        return null;

      List<IUIControl> controls = new System.Collections.Generic.List<IUIControl>();

      int controlsCount = element.ChildUIElements.Count;
      for (int i = 0; i < controlsCount; i++)
      {
        UIElement childElement = element.ChildUIElements.GetItemAtIndex(i);
        controls.Add(childElement as IUIControl ?? new UIControlWindowlessWrapper(childElement));
      }
      return controls;
    }

    /// <summary>
    /// Unlike the UIElement overload, a null array throws here rather than returning null. Null
    /// array entries are wrapped as they are.
    /// </summary>
    static public IList<IUIControl> CreateChildControlCollection(UIElement[] uiElements)
    {
      if (uiElements == null)
        throw new ArgumentNullException("uiElements");

      IList<IUIControl> controls = new List<IUIControl>(uiElements.Length);
      foreach (UIElement element in uiElements)
        controls.Add(element as IUIControl ?? new UIControlWindowlessWrapper(element));
      return controls;
    }

    private static UIElement ExtractWindowlessControl(IUIControl control)
    {
      // The message says WinformControl, but this check actually requires a UIElement.
      UIElement result = control as UIElement ?? control.Instance as UIElement;
      if (result == null)
        throw new ArgumentException("The passed control is no WinformControl!");
      return result;
    }

    static public IUIControl FindFocusedUIControl(UIElementCollection children)
    {
      UIElement childElement = FindFocusedUIElement(children);
      if (childElement != null)
        return childElement as IUIControl ?? new UIControlWindowlessWrapper(childElement);
      return null;
    }

    /// <summary>
    /// Searches only direct children and returns the first focused one in collection order, or null
    /// if none is focused.
    /// </summary>
    static public UIElement FindFocusedUIElement(UIElementCollection children)
    {
      if (children == null)
        return null;
      foreach (UIElement childElement in children)
      {
        if (childElement.Focused)
          return childElement;
      }
      return null;
    }

    static public int FindChildIndex(IUIControl child, UIElementCollection elements)
    {
      if (elements == null)
        throw new ArgumentNullException("elements");
      if (child == null)
        return -1;
      UIElement childElement = child.Instance as UIElement;
      if (childElement == null)
        throw new ArgumentException("The passed child must represent a UIElement");

      return elements.IndexOf(childElement);
    }

    static public void RemoveUIControlfromCollection(IUIControl control, UIElementCollection controls)
    {
      if (controls == null)
        throw new ArgumentNullException("controls");
      if (control == null)
        return;
      controls.Remove(ExtractWindowlessControl(control));
    }

    static public void AddUIControlToCollection(IUIControl control, UIElementCollection controls)
    {
      if (controls == null)
        throw new ArgumentNullException("controls");
      if (control == null)
        return;
      controls.Add(ExtractWindowlessControl(control));
    }

    #endregion

    #region HostElement util

    /// <summary>
    /// Walks the parent chain recursively, starting with the element itself, and returns null if no
    /// HostElement is reached before the root.
    /// </summary>
    static public HostElement FindHostElement(UIElement element)
    {
      if (element == null)
        return null;
      HostElement hostElement = element as HostElement;
      if (hostElement != null)
        return hostElement;
      return FindHostElement(element.Parent);
    }

    #endregion

    #region IUIControl Members

    public ReceiveClipViewScreenBoundsDelegate ReceiveClipViewScreenBounds { get; set; }

    Func<Point, Point> m_PointToScreenCalculatorFunction = null;

    public Func<Point, Point> PointToScreenCalculator
    {
      get { return m_PointToScreenCalculatorFunction; }
      // Pushes the value to every current child so the whole windowless subtree converts
      // coordinates the same way. Children added later do not receive it until the setter runs
      // again.
      set
      {
        m_PointToScreenCalculatorFunction = value;
        // pass this call also to the children
        foreach (IUIControl child in this.ChildControls)
          child.PointToScreenCalculator = value;
      }
    }

    public virtual IUIControl ParentUIControl
    {
      get
      {
        UIElement parent = this.Parent;
        return parent == null ? null : new UIControlWindowlessWrapper(parent);
      }
    }

    public void RemoveUIControl(IUIControl control)
    {
      RemoveUIControlfromCollection(control, this.ChildUIElements);
    }

    public object Instance
    {
      get { return this; }
    }

    public void AddUIControl(IUIControl control)
    {
      AddUIControlToCollection(control, this.ChildUIElements);
    }

    /// <summary>
    /// Composes a list with the controls contained in this UIControl.
    /// </summary>
    public virtual IList<IUIControl> ChildControls
    {
      // Does the same as CreateChildControlCollection(this), but is virtual so subclasses can
      // override it. PaintElementAndChildren relies on it matching ChildUIElements index for
      // index.
      get
      {
        List<IUIControl> result = new List<IUIControl>();
        int count = ChildUIElements.Count;
        for (int i = 0; i < count; i++)
        {
          UIElement element = ChildUIElements.GetItemAtIndex(i);
          result.Add(element as IUIControl ?? new UIControlWindowlessWrapper(element));
        }
        return result;
      }
    }

    public int GetChildIndex(IUIControl child)
    {
      return FindChildIndex(child, this.ChildUIElements);
    }

    /// <summary>
    /// Does nothing for an AbstractUIControlWindowless
    /// </summary>
    public bool WindowlessMode { get { return false; } set{}}

    /// <summary>
    /// Does nothing for an AbstractUIControlWindowless
    /// </summary>
    public bool WindowlessActivated { get { return false; } set { } }

    /// <summary>
    /// Does nothing for an AbstractUIControlWindowless
    /// </summary>
    public void Activate() {}

    /// <summary>
    /// Does nothing for an AbstractUIControlWindowless
    /// </summary>
    public void Deactivate() { }

    public System.Drawing.Size ClientSize
    {
      get 
      { 
        // Returns only the size part of ClientRectangle and drops its location.
        Rectangle clientRectangle = ClientRectangle;
        return new Size(clientRectangle.Width,clientRectangle.Height); 
      }  
    }
    
    public virtual IUIControl ActiveUIControl
    {
      // Returns only a direct child that has focus, never a deeper descendant.
      get { return FindFocusedUIControl(this.ChildUIElements); }
    }

    /// <summary>
    /// Draw the UIControl into a bitmap. This is a special override because the Class UIElement uses image blitting rather than drawing.
    /// </summary>
    public void CorrectDrawToBitmap(Bitmap bmp, Rectangle targetBounds)
    {
      // The PaintEventArgs clip rectangle starts at the origin, while the Graphics clip uses the
      // targetBounds position. For example, targetBounds (10,20,100,50) gives a clip of
      // (0,0,100,50) in the args and (10,20,100,50) on g.
      using (Graphics g = Graphics.FromImage(bmp))
      {
        PaintEventArgs p = new PaintEventArgs(g, new Rectangle(System.Drawing.Point.Empty, targetBounds.Size));
        g.SetClip(targetBounds);
        // resolve targetBounds to proper clientRect and parent elements translation, perform paint in client rect.
        // include all children
        if (!this.PaintElementAndChildren(targetBounds, g, p))
        {
          // maybe this was not an AbstractUIControlWindowless
          DrawToBitmap(bmp, targetBounds);  // fallback (not dependend to targetBounds)
        } 
      }
    }

    /// <summary>
    /// Paints an element (if it is a VisualElement) and it's childs.
    /// Must be overridden and resolve:
    /// - targetBounds to proper clientRect and parent elements translation, perform paint in client rect
    /// - include all childs
    /// </summary>
    /// <returns>True, if VisualElement was painted.</returns>
    public virtual bool PaintElementAndChildren(System.Drawing.Rectangle targetBounds, Graphics g, System.Windows.Forms.PaintEventArgs p)
    {
      // Paint this element into clientrect.
      bool result = !PaintElement(targetBounds, g, p).IsEmpty;

      // Paint this element's children
      UIElementCollection elements = ChildUIElements;
      if(g == null)	
        throw new ArgumentNullException("g");
      
      IList<IUIControl> controls = ChildControls;
      	
      // Iterates from the last child to the first. This assumes ChildControls has exactly the same
      // count and order as ChildUIElements; otherwise controls[i] is out of range or refers to the
      // wrong child.
      for(int i = elements.Count - 1; i >= 0; i--)
      {
        IUIControl control = controls[i];
        Rectangle clientRectangle = elements.GetItemAtIndex(i).ClientRectangle;
        
        // Save and Restore keep each child's translation from adding up onto the next sibling.
        // MatrixOrder.Append applies the child's offset after any transform the caller already
        // set.
        GraphicsState gState = g.Save();
        g.TranslateTransform(control.Location.X, control.Location.Y, MatrixOrder.Append);
        
        PaintEventArgs paintEventArgs = new PaintEventArgs(g, clientRectangle);
        // The result is true if this element or any descendant painted anything.
        result |= control.PaintElementAndChildren(targetBounds, g, paintEventArgs);
        
        g.Restore(gState);
      }
      
      return result;
    }

    protected virtual Rectangle PaintElement(Rectangle targetBounds, System.Drawing.Graphics g, System.Windows.Forms.PaintEventArgs p)
    {
      // PaintElement reports the full targetBounds as painted whenever OnPaint runs, so a base
      // element always counts as painted.
      OnPaint(p);
      return targetBounds;
    }

    #endregion

    #region Methods for Compatibility with Window based controls
    /// <summary>
    /// Calculates a point in screen relative coordinates.
    /// If the PointToScreenCalculator is set, use it for calculation.
    /// Otherwise use the base PointToScreen(...)
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public Point CalculatePointToScreen(Point point)
    {
      // A calculator set through PointToScreenCalculator takes precedence over the element's own
      // PointToScreen conversion.
      return PointToScreenCalculator != null ? PointToScreenCalculator(point) : PointToScreen(point);
    }

    // not implemented, but other controls get the focus.
    public void Select()
    {}

    #region HostElement emulations

    /// <summary>
    /// Point relative to the host element. Does not support GetChilds etc.
    /// </summary>
    public System.Drawing.Point LocationToHostElement
    {
      get
      {
        return LocationToHost;
      }
    }
    
    /// <summary>
    /// Override the display Rectangle. This is for scrolling windowless controls.
    /// </summary>
    public override System.Drawing.Rectangle DisplayRectangle
    {
      get
      {
        // Without a clip-bounds callback, or when there is no HostElement above this element, the
        // base rectangle is returned unchanged.
        if (ReceiveClipViewScreenBounds == null) 
        return base.DisplayRectangle;
        if (FindHostElement() == null) 
        return base.DisplayRectangle;
        Rectangle screen = RectangleToScreen(new Rectangle(System.Drawing.Point.Empty,Size));
        Rectangle mockScreen = ReceiveClipViewScreenBounds(this);
        // Restrict any visible area to mocked screen rectangle (mdi).
        screen.Intersect(mockScreen);
        return RectangleToClient(screen);
      }
    }

    #endregion

    #endregion

    /// <summary>
    /// We pass an event set by setting the TabDirection on this instance by the
    /// environment.
    /// </summary>
    /// <param name="eventArgs">Event arguments with another event set.</param>
    protected sealed override void OnGotFocus(EventArgs eventArgs)
    {
      // Wraps the plain EventArgs together with the current TabDirection. The method is sealed so
      // every subclass receives focus through the typed overload below.
      OnGotFocus(new GotFocusEventArgs(this.TabDirection, eventArgs));
    }

    protected virtual void OnGotFocus(GotFocusEventArgs e)
    { base.OnGotFocus(e.EventArgs); }

  }
}
