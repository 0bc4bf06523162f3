namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  using Siemens.Automation.Basics.DataBinding;

  /// <summary>Validates the texts of a trigger's event match values for its trigger tag (one value, or the bounds of a range).</summary>
  internal interface IEventValueValidator
  {
    ErrorState ValidateEventMatchValue(string inputValue, out string errorDescription);

    ErrorState ValidateEventMatchValue1(string inputValue, string eventMatchValue2, out string errorDescription);

    ErrorState ValidateEventMatchValue2(string inputValue, string eventMatchValue1, out string errorDescription);
  }
}
