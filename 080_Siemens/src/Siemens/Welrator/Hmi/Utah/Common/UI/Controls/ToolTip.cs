/*
 * Wraps a System.Windows.Forms.ToolTip and forwards every property and method to that inner
 * instance, so callers use this component while the inner tooltip shows the tips. Each constructor
 * creates the inner tooltip, and disposing the wrapper disposes the inner tooltip.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
  /// <summary>
  /// Component tool tip wrapper
  /// </summary>
  [DesignerCategory("None")]
  public class ToolTip : System.ComponentModel.Component, IComponent, IDisposable, IExtenderProvider
  {
    /// <summary>
    /// The inner tooltip that receives every forwarded call. Each constructor sets it, and Dispose
    /// releases it.
    /// </summary>
    private System.Windows.Forms.ToolTip toolTip;


    #region constructor
    public ToolTip()
    {
      toolTip = new System.Windows.Forms.ToolTip();
    }

    public ToolTip(System.ComponentModel.IContainer cont)
    {
      // Passing the container registers the inner tooltip with that container, so disposing the
      // container also disposes the tooltip.
      toolTip = new System.Windows.Forms.ToolTip(cont);
    }

    #endregion

    #region properties
    public bool Active
    {
      get
      {
        return this.toolTip.Active;
      }
      set
      {
        this.toolTip.Active = value;
      }
    }

    public int AutomaticDelay
    {
      get
      {
        return this.toolTip.AutomaticDelay;
      }
      set
      {
        this.toolTip.AutomaticDelay = value;
      }
    }

    public int AutoPopDelay
    {
      get
      {
        return this.toolTip.AutoPopDelay;
      }
      set
      {
        this.toolTip.AutoPopDelay = value;
      }
    }

    /// <summary>
    /// Read only. It reports the container of the inner tooltip, not of this wrapper.
    /// </summary>
    public IContainer Container
    {
      get
      {
        return this.toolTip.Container;
      }
    }

    public int InitialDelay
    {
      get
      {
        return this.toolTip.InitialDelay;
      }
      set
      {
        this.toolTip.InitialDelay = value;
      }
    }

    public int ReshowDelay
    {
      get
      {
        return this.toolTip.ReshowDelay;
      }
      set
      {
        this.toolTip.ReshowDelay = value;
      }
    }

    public bool ShowAlways
    {
      get
      {
        return this.toolTip.ShowAlways;
      }
      set
      {
        this.toolTip.ShowAlways = value;
      }
    }

    /// <summary>
    /// Both accessors go to the inner tooltip's site; the setter does not call the base
    /// Component.Site.
    /// </summary>
    public override ISite Site
    {
      get
      {
        return this.toolTip.Site;
      }
      set
      {
        this.toolTip.Site = value;
      }
    }

    #endregion

    #region methods

    public virtual bool CanExtend(object target)
    {
      return this.toolTip.CanExtend(target);
    }

    public string GetToolTip(Control control)
    {
      return this.toolTip.GetToolTip(control);
    }

    /// <summary>
    /// Returns the type of the inner System.Windows.Forms.ToolTip, not of this wrapper. A call made
    /// through an object reference still reaches Object.GetType.
    /// </summary>
    public Type GetType()
    {
      return this.toolTip.GetType();
    }

    public void RemoveAll()
    {
      this.toolTip.RemoveAll();
    }

    public void SetToolTip(Control control, string caption)
    {
      this.toolTip.SetToolTip(control, caption);
    }

    public override string ToString()
    {
      return this.toolTip.ToString();
    }
    #endregion

    /// <summary>
    /// The inner tooltip is disposed together with this wrapper.
    /// </summary>
    protected override void Dispose(bool fDisposing)
    {
      // The inner tooltip is released only on explicit disposal (fDisposing true), not on the
      // finalizer path.
      if (fDisposing && this.toolTip != null)
      {
        this.toolTip.Dispose();
      }
      base.Dispose(fDisposing);
    }
  }
}
