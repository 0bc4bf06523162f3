using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
  /// <summary/>
  public static class PropertyAdapterExtensions
  {
    /// <summary>
    /// A PropertyAdapter update event args that will never signal a property change, it only ensures reentrancy protection.
    /// </summary>
    public static readonly PropertyAdapterUpdateEventArgs EmptyUpdateArgs = new PropertyAdapterUpdateEventArgs();

    /// <summary>
    /// A PropertyAdapter update event args that will
    /// not result in a change command to be produced,
    /// but will trigger the (re)validation of all input fields.
    /// </summary>
    /// <remarks>
    /// Use this instance when your dlc changes the visualization of a property and needs to trigger the we7 validation logic.
    /// Use this for every property which is visualized with a we7 control.
    /// </remarks>
    public static readonly PropertyAdapterUpdateEventArgs VisualizationChangedUpdateArgs =
      new PropertyAdapterUpdateEventArgs { PropertyChangedReason = PropertyChangedReason.PropertyVisualizationChanged, UpdateControlState = true };

    /// <summary>
    /// This operator tries to get PropertyAdapter[name] from container.
    /// </summary>
    public static bool TryGetAdapter(this IPropertyContainer container, string name, out IPropertyAdapter adapter)
    {
      // Delegates to the overload below, so a null container gives false with adapter set to null
      // rather than throwing.
      adapter = TryGetAdapter(container, name);

      return adapter != null;
    }

    /// <summary>
    /// This operator tries to get PropertyAdapter[name] from container.
    /// Return null if container is null.
    /// </summary>
    public static IPropertyAdapter TryGetAdapter(this IPropertyContainer container, string name)
    {
      // Null container is tolerated on purpose so chained lookups need no guard; a null name is
      // passed to the indexer unchanged.
      if (container == null)
      {
        return null;
      }

      // What a missing name returns depends on the container indexer; the bool overload treats a
      // null result as not found.
      return container[name];
    }
  }
}
