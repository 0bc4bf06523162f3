/*
 * Holds one named-value string for an auto-complete entry and exposes it through a single shared
 * property descriptor for NamedValue, the property the display column names.
 */
using System.Collections.Generic;
using Siemens.TechTrace.Editor.Common.CultureVariant;
using Siemens.TechTrace.Editor.Common.DataBinding;

namespace Siemens.TechTrace.Editor.Common.ViewModel.NamedValueIntellisenseSupport
{
  // Display data for an auto completion solution.
  // It contains the named value.
  internal class NamedValueAutoCompletePropertyContainer : PropertyContainer
  {
    private string m_NamedValue;

    private static readonly List<HostedPropertyDescriptor> s_Descriptors = new List<HostedPropertyDescriptor>{
        MetaDataHelper.CreateDescriptor(typeof(CommonResource), typeof(NamedValueAutoCompletePropertyContainer), "Prefix", nameof(NamedValue))
      };



    public string NamedValue
    {
      get
      {
        return m_NamedValue;
      }
      set
      {
        // Notifies only when UpdateField reports the value changed; the constructor writes the
        // field directly, so no change is raised for the initial value.
        if (UpdateField(ref m_NamedValue, value, nameof(NamedValue)))
        {
          OnObjectChanged();
        }
      }
    }

    public NamedValueAutoCompletePropertyContainer(string namedValue)
      : base(s_Descriptors, null)
    {
      m_NamedValue = namedValue;
    }
  }
}
