/*
 * Presents one attribute of an IECPL object's attribute set as a read-only value for data binding.
 * PropertyValue maps the names ending in "Value" to their underlying attribute names, finds the
 * attribute set through the object's meta context by the set type's full name, reads the attribute
 * and converts DateTime values to local time. Placeholder strings replace the lookup when the
 * object is not supported ("---") or the PLC is classic ("n.a."). The setter and
 * SetValueWithoutCommand discard their input, matching ReadOnly.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PropertyAdapterValueAttribute : PropertyAdapterCommonBase, IPropertyAdapter, IServiceProvider
  {
    public PropertyAdapterValueAttribute(IIECPLObject iecplObject, Type attributeSetType, String attribute)
    {
      m_IECPLObject = iecplObject;
      m_Attribute = attribute;
      m_AttributeSetType = attributeSetType;
    }

    #region IPropertyAdapter Members
    
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add { }
      remove { }
    }

    /// <summary>
    /// Intentionally empty, so direct writes are dropped just like writes through PropertyValue.
    /// </summary>
    public void SetValueWithoutCommand(object o)
    {
    }

    public bool ReadOnly
    {
      get { return true; }
    }

    public object TypeEditor
    {
      // Editor and converter are those of String, while PropertyType reports DateTime.
      get { return TypeDescriptor.GetEditor(typeof(String), typeof(UITypeEditor)); }
    }

    public TypeConverter TypeConverter
    {
      get
      { return TypeDescriptor.GetConverter(typeof(String)); }
    }

    public object PropertyValue
    {
      get
      {
        // IsSupported is inherited from PropertyAdapterCommonBase; only the four "...Value" names
        // get the placeholder, and any other name still goes on to the normal lookup.
        if (!IsSupported(m_IECPLObject))
        {
          if (m_Attribute == "InterfaceModifiedValue" || m_Attribute == "CodeModifiedValue" ||
            m_Attribute == "LoadRelevantModifiedValue" || m_Attribute == "ModifiedValue")
          {
            return "---";
          }
        }

        // Null when no attribute set is registered under that full name; the check before the read
        // handles it.
        IAttributeSetInfo attributeSetInfo = m_IECPLObject.CoreObject.Context.Meta.GetAttributeSet(m_AttributeSetType.FullName);

        string attributeName;

        if (m_Attribute == "InterfaceModifiedValue")
        {
          attributeName = "InterfaceModified";
        }
        else if (m_Attribute == "CodeModifiedValue")
        {
          attributeName = "CodeModified";
        }
        else if (m_Attribute == "LoadRelevantModifiedValue" || m_Attribute == "LoadRelevantModified")
        {
          // The classic-PLC check returns before any attribute lookup, so both
          // "LoadRelevantModifiedValue" and "LoadRelevantModified" read as "n.a." there.
          if (m_IECPLObject.PLC.IsClassicPLC)
          {
            return "n.a.";
          }

          attributeName = "LoadRelevantModified";
        }
        else if (m_Attribute == "ModifiedValue")
        {
          attributeName = "Modified";
        }
        else
        {
          // Names without a mapping are used unchanged as the attribute name.
          attributeName = m_Attribute;
        }

        object resultData = null;

        // A missing set info, or a set that does not declare the attribute, leaves the result
        // null.
        if (attributeSetInfo != null && attributeSetInfo.Attributes[attributeName] != null)
        {
          IGenericAttributeSet attributeSet = m_IECPLObject.CoreObject.GetAttributeSet(attributeSetInfo) as IGenericAttributeSet;

          if (attributeSet != null)
          {
            resultData = attributeSet.GetAttribute(attributeName);

            // Only DateTime values are converted to local time; values of other types are returned
            // unchanged.
            if (resultData is DateTime)
            {
              resultData = ((DateTime)resultData).ToLocalTime();
            }
          }
        }
        return resultData;
      }
      set
      {
        // ignore setter
      }
    }

    public object PropertyOwner
    {
      get { return m_IECPLObject.CoreObject; }
    }

    public Type PropertyType
    {
      // Reported as DateTime for every attribute, even when PropertyValue returns one of the
      // placeholder strings.
      get { return typeof(DateTime); }
    }
    public bool Browsable
    {
      get { return true; }
    }

    public String PropertyName
    {
      get { return m_Attribute; }
    }

    public bool Enable
    {
      // Reported as disabled even though it is browsable.
      get { return false; }
    }

    public object GetService(Type serviceType)
    {
      // Only a request for IPropertyAdapter returns this adapter; every other service type gives
      // null.
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }

      return null;
    }

    #endregion

    #region member variables

    private readonly IIECPLObject m_IECPLObject;
    private readonly String m_Attribute;
    private readonly Type m_AttributeSetType;

    #endregion
  }
}
