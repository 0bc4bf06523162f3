using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  /// <summary>
  /// This interface is used to identify property adapters, which allow a typed access to the contained value.
  /// Implementing this interface allows silly casts by service providers.
  /// </summary>
  /// <typeparam name="T">Type of the property.</typeparam>
  public interface ITypedPropertyAdapter<T> : IPropertyAdapter
  {
    /// <summary>
    /// Gets or sets the value of this IPropertyAdapter.
    /// </summary>
    new T PropertyValue { get; set; }
  }
}
