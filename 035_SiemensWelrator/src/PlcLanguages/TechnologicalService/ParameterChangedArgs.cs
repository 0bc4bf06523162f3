namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
  using System;
  using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

  /// <summary>
  /// EventArgs for ParameterChangedEvent
  /// </summary>
  [PublicUse]
  public class ParameterChangedArgs : EventArgs
  {
    /// <summary>
    /// The fields are set only in the constructor, so an instance does not change once it is
    /// raised.
    /// </summary>
    private string m_ParameterName;
    private object m_Value;

    /// <summary>
    /// Gets the name of the parameter
    /// </summary>
    public string ParameterName
    {
      get { return m_ParameterName; }
    }

    /// <summary>
    /// Gets the value of the parameter
    /// </summary>
    public object Value
    {
      get { return m_Value; }
    }

    /// <summary>
    /// Constructor for the event arguments
    /// </summary>
    /// <param name="parameterName">name of the parameter</param>
    /// <param name="value">current value of the parameter</param>
    public ParameterChangedArgs(string parameterName, object value)
    {
      m_ParameterName = parameterName;
      // The value is stored as given. A reference-type value can still change after the event is
      // created.
      m_Value = value;
    }
  }
}
