/*
 * Supplies the browsable grid with its tree by handing every hierarchy query to the node itself.
 * Each browsable is cast to IHierarchyProvider, and its Children, HasChildren or Parent is
 * returned. Sorter and Filter are only stored for the grid, and nothing in this class reads them.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
  /// <summary>
  /// Provider for structures.
  /// </summary>
  internal class BrowsableProvider : IBrowsableProvider
  {
    #region IBrowsableProvider Members

    IBrowsingSorter IBrowsableProvider.Sorter
    {
      get;
      set;
    }

    IBrowsingFilter IBrowsableProvider.Filter
    {
      get;
      set;
    }

    string IBrowsableProvider.GetRealPropertyName(IBrowsable browsable, string propertyName)
    {
      // Property names are passed through unchanged; only null is rejected.
      if (propertyName == null)
        throw new ArgumentNullException("propertyName");

      return propertyName;
    }

    IBrowsableCollection IBrowsableProvider.GetChildren(IBrowsable parent)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      // Precondition: every node given to the grid implements IHierarchyProvider, otherwise this
      // cast throws InvalidCastException; the same holds in HasChildren and GetParent.
      IHierarchyProvider browsableProvider = (IHierarchyProvider)parent;
      return browsableProvider.Children;
    }

    bool IBrowsableProvider.HasChildren(IBrowsable parent)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      IHierarchyProvider browsableProvider = (IHierarchyProvider)parent;
      return browsableProvider.HasChildren;
    }

    IBrowsable IBrowsableProvider.GetParent(IBrowsable child)
    {
      if (child == null)
        throw new ArgumentNullException("child");

      IHierarchyProvider browsableProvider = (IHierarchyProvider)child;
      return browsableProvider.Parent;
    }

    #endregion
  }
}
