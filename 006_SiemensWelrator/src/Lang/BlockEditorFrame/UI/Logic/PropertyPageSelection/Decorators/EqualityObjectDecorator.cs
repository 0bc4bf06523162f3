using System;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
  /// <summary>
  /// Decorator class which adds a custom object to the equality comparison of IPropertyPageSelection objects allowing 
  /// the decorated IPropertyPageSelection to be unequal prior to decoration. This assures a new property tab setup
  /// as well as a new selection evaluation by BlockObjectExplorerTreeItemSelectionHandler.
  /// </summary>
  /// <remarks>
  /// <b>
  /// WARNING: This decorator cannot be applied to ICoreObject based IPropertyPageSelection objects since they
  /// are not recreated in SelectionSet by ConvertToPropertyPageSelection with each BlockObjectExplorerBLViewModel.OnSelectedItemChanged
  /// evaluation. It rather uses cached IPropertyPageSelection objects. This means that in that case the equality object will
  /// remain the same and no new IPropertyPage setup will be triggered.
  /// </b>
  /// </remarks>
  public sealed class EqualityObjectDecorator: PropertyPageSelectionDecorator
  {
    private readonly object m_EqualityObject;

    public EqualityObjectDecorator(IPropertyPageSelection decoratedPropertyPageSelection, object equalityObject) 
      : base(decoratedPropertyPageSelection)
    {
      if (equalityObject == null)
      {
        throw new ArgumentNullException("equalityObject");
      }
      m_EqualityObject = equalityObject;
    }

    /// <summary>
    /// Compares two IPropertyPageSelection objects and includes the equality object to the equality check.
    /// This assures a new property tab setup as well as a new selection evaluation by BlockObjectExplorerTreeItemSelectionHandler.
    /// </summary>
    /// <remarks>
    /// <b>
    /// WARNING: This method will fail if used on ICoreObject based IPropertyPageSelection as it will create a 
    /// circular dependency in Define function of Win32 Dialogs which leads to a StackOverflowException!!!
    /// </b>
    /// </remarks>
    public override bool Equals(IPropertyPageSelection other)
    {
      // The decorated selections must already be equal; the equality object can only narrow
      // equality, never widen it.
      if (!base.Equals(other))
      {
        return false;
      }

      // A plain selection with no equality object counts as equal after the base check passes.
      var that = other as EqualityObjectDecorator;
      if (that != null)
      {
        // Reference comparison: only the very same object instance makes two decorators equal.
        bool areEqual = m_EqualityObject == that.m_EqualityObject;
        return areEqual;
      }
      return true;
    }
  }
}
