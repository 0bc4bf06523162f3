/*
 * Exposes a boolean-typed property adapter for a protection button on an IIECPLObject. Its value
 * is always false, and its only live state is whether it is read-only. Read-only combines the
 * constructor flag, SetReadOnly, and whether BlockSelection.IsBlockProtectable accepts the object
 * as an IBlock. While it has at least one subscriber, it listens to the code block's
 * WriteProtection adapter, found lazily through the core object's IPropertyContainer. It re-raises
 * that adapter's changes as its own PropertyChanged, so listeners can re-read ReadOnly and Enable.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PropertyAdapterProtectionButton : IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IIecplPropertyAdapter
  {
    private readonly string m_PropertyName = "ProtectionButton";
    private string m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
    private bool m_ForceReadOnly;
    private bool m_setReadOnly;
    /// <summary>
    /// Cached after the first successful lookup. If the container or the entry is missing, it stays
    /// null and is looked up again on the next access.
    /// </summary>
    private IPropertyAdapter m_WriteProtectionPropertyAdapter;
    private readonly IIECPLObject m_IecplObject;
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

    protected IPropertyAdapter WriteProtectionPropertyAdapter
    {
      get
      {
        if (m_WriteProtectionPropertyAdapter == null)
        {
          IPropertyContainer propertyContainer = ((IBusinessLogicObject)m_IecplObject).CoreObject.GetService<IPropertyContainer>();
          if (propertyContainer != null)
          {
            m_WriteProtectionPropertyAdapter = propertyContainer["PlcLanguages.BlockLogic.CodeBlock.WriteProtection"];
          }
        }
        return m_WriteProtectionPropertyAdapter;
      }
    }

    internal PropertyAdapterProtectionButton(IIECPLObject iecplObject, bool forceReadOnly)
    {
      m_ForceReadOnly = forceReadOnly;
      m_IecplObject = iecplObject;
    }

    /// <summary>
    /// The value is fixed at false and writes are discarded; the adapter carries state only through
    /// ReadOnly, Enable and change events.
    /// </summary>
    public object PropertyValue
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    public void SetValueWithoutCommand(object value) { }

    public TypeConverter TypeConverter
    {
      get
      {
        return TypeDescriptor.GetConverter(PropertyType);
      }
    }

    public object TypeEditor
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// ReadOnly and Enable are exact opposites, both taken from IsReadonly, so they never disagree.
    /// </summary>
    public bool ReadOnly { get { return IsReadonly(); } }

    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    public bool Enable { get { return !IsReadonly(); } }

    public string PropertyName
    {
      get
      {
        return m_PropertyName;
      }
    }

    public object PropertyOwner
    {
      get
      {
        return ((IBusinessLogicObject)m_IecplObject).CoreObject;
      }
    }

    public Type PropertyType
    {
      get
      {
        return typeof(bool);
      }
    }

    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        // Null handlers are ignored. The write-protection adapter is hooked only when this is the
        // first handler, so it is subscribed once however many listeners attach.
        if (value != null)
        {
          m_PropertyChanged += value;
          if (m_PropertyChanged.GetInvocationList().Length == 1)
          {
            IPropertyAdapter writeProtectionPropertyAdapter = WriteProtectionPropertyAdapter;
            if (writeProtectionPropertyAdapter != null)
            {
              writeProtectionPropertyAdapter.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(WriteProtectionPropertyChanged);
            }
          }
        }
      }
      remove
      {
        // Unhooks from the write-protection adapter while exactly one handler remains, before that
        // handler is removed. A freshly created delegate still detaches, because delegate equality
        // compares target and method.
        if (m_PropertyChanged != null)
        {
          if (m_PropertyChanged.GetInvocationList().Length == 1)
          {
            IPropertyAdapter writeProtectionPropertyAdapter = WriteProtectionPropertyAdapter;
            if (writeProtectionPropertyAdapter != null)
            {
              writeProtectionPropertyAdapter.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(WriteProtectionPropertyChanged);
            }
          }
          m_PropertyChanged -= value;
        }
      }
    }

    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapterExtend))
      {
        return this;
      }
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }
      return null;
    }

    public MultiLanguageString Caption
    {
      get
      {
        return new MultiLanguageString(string.Empty);
      }
    }

    public string AccessPrefix
    {
      get
      {
        return m_AccessPrefix;
      }
      set
      {
        m_AccessPrefix = value;
      }
    }

    public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
    {
      if (m_PropertyChanged != null)
      {
        // Without explicit arguments, listeners receive the shared VisualizationChangedUpdateArgs.
        m_PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
      }
    }

    public bool IsAccessValid(string accessPrefix)
    {
      // CompareTo is culture-sensitive, so this is true when the prefix equals the stored one
      // under the current culture. The stored prefix is "PlcLanguages.BlockLogic.Block" unless
      // AccessPrefix was set.
      return m_AccessPrefix.CompareTo(accessPrefix) == 0;
    }

    public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
    {
      message = null;
      return true;
    }

    public void SetReadOnly(bool readOnly)
    {
      m_setReadOnly = readOnly;
    }

    private bool IsReadonly()
    {
      // Either read-only flag decides before the object is inspected. An object that is not an
      // IBlock is also treated as read-only.
      if (m_ForceReadOnly || m_setReadOnly)
      {
        return true;
      }

      IBlock block = m_IecplObject as IBlock;

      if (block == null)
      {
        return true;
      }

      return !BlockSelection.IsBlockProtectable(block);
    }

    private void WriteProtectionPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
      FirePropertyChangedEvent();
    }
  }
}
