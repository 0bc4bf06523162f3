using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// The properties a row of the monitoring structures grid shows: those of the member's container
  /// and the additional adapters of the view (e.g. monitor values), which win over a property of
  /// the same name.
  /// </summary>
  internal class ViewPropertyContainer : IPropertyContainer
  {
    private readonly IPropertyContainer m_OriginalPropertyContainer;
    private readonly Dictionary<string, IPropertyAdapter> m_AdditionalPropertyAdapters;

    public ViewPropertyContainer(IPropertyContainer originalContainer, Dictionary<string, IPropertyAdapter> additionalPropertyAdapters)
    {
      if (originalContainer == null)
        throw new ArgumentNullException("originalContainer");

      m_OriginalPropertyContainer = originalContainer;
      m_AdditionalPropertyAdapters = additionalPropertyAdapters ?? new Dictionary<string, IPropertyAdapter>();
    }

    #region IPropertyContainer Members

    public IPropertyAdapter this[string name]
    {
      get
      {
        IPropertyAdapter propertyAdapter;
        if (m_AdditionalPropertyAdapters.TryGetValue(name, out propertyAdapter))
        {
          return propertyAdapter;
        }
        return m_OriginalPropertyContainer[name];
      }
    }

    /// <summary>
    /// The names of the member's properties followed by the additional ones it lacks.
    /// </summary>
    public IList<string> Properties
    {
      get
      {
        var properties = new List<string>(m_OriginalPropertyContainer.Properties ?? new List<string>());
        foreach (string name in m_AdditionalPropertyAdapters.Keys)
        {
          if (!properties.Contains(name))
          {
            properties.Add(name);
          }
        }
        return properties;
      }
    }

    public event EventHandler ObjectChanged
    {
      add { m_OriginalPropertyContainer.ObjectChanged += value; }
      remove { m_OriginalPropertyContainer.ObjectChanged -= value; }
    }

    #endregion
  }
}
