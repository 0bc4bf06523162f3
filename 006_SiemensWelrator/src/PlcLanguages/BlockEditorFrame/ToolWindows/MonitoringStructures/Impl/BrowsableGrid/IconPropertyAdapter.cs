/*
 * Exposes a fixed image as a read-only property named after the icon column, so a row owner can
 * supply its icon through the property adapter interface. The image resource is created once, in
 * the constructor, from an assembly, a namespace and a resource name. Writes are ignored, and
 * PropertyChanged never keeps a handler.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.MetaBuilders;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  class IconPropertyAdapter : IPropertyAdapter
  {
    private ImageResource m_Icon;
    private readonly object m_PropertyOwner;

    public IconPropertyAdapter(object propertyOwner)
    {
      m_PropertyOwner = propertyOwner;
      SetIcon();
    }

    public object PropertyValue
    {
      get
      {
        // Returns the instance built by SetIcon; the setter below and SetValueWithoutCommand
        // discard any value they are given.
        return m_Icon;
      }
      set
      {
        // nothing to do
      }
    }

    public void SetValueWithoutCommand(object value)
    {
      // nothing to do
    }

    public TypeConverter TypeConverter
    {
      get
      {
        return null;
      }
    }

    public object TypeEditor
    {
      get
      {
        return null;
      }
    }

    public bool ReadOnly
    {
      get
      {
        return true;
      }
    }

    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    public bool Enable
    {
      get
      {
        return true;
      }
    }

    public string PropertyName
    {
      get
      {
        return ColumnSupport.ColumnNames.Icon;
      }
    }

    public object PropertyOwner
    {
      get
      {
        return m_PropertyOwner;
      }
    }

    public Type PropertyType
    {
      get
      {
        return typeof(System.Drawing.Bitmap);
      }
    }

    /// <summary>
    /// Add and remove ignore the handler, so subscribers are never notified; the value never
    /// changes in any case.
    /// </summary>
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      // no DataBinding
      add { }
      remove { }
    }

    public object GetService(Type serviceType)
    {
      // no services supported
      return null;
    }

    private void SetIcon()
    {
      string resource = "ICO_IECPL_ElementDB";
      string nameSpace = "Siemens.Welrator.Lang.BlockInterface.Resources.DataBinding";
      string assembly = "Siemens.Welrator.Lang.BlockInterface" + ".dll";

      // The assembly name includes the .dll extension; the three strings are passed to
      // ImageResource as they are.
      m_Icon = new ImageResource(assembly, nameSpace, resource);
    }
  }
}
