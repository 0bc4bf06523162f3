using System;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
  /// <summary>
  /// The class is used for creating plc tag tables container objects for a plc content info tree.
  /// </summary>
  internal class PlcTagTablesContainerFactory
  {
    /// <summary>
    /// The static constructor creates the one shared instance before first use of Instance.
    /// </summary>
    static PlcTagTablesContainerFactory()
    {
      Instance = new PlcTagTablesContainerFactory();
    }

    /// <summary>
    /// Private, to disable creation of class instances from outside.
    /// </summary>
    private PlcTagTablesContainerFactory()
    {
    }

    /// <summary>
    /// Gets the singleton instance of the plc tag tables container factory.
    /// </summary>
    public static PlcTagTablesContainerFactory Instance { get; }

    /// <summary>
    /// Creates a new plc tag tables container instance. 
    /// </summary>
    /// <param name="unitName">The parent unit name of the plc tag tables in this container.</param>
    /// <returns>Created plc tag tables container instance.</returns>
    public VelvoTroTagTablesContainer Create([NotNull] string unitName)
    {
      // A null unit name throws at once; an empty name is accepted as it is.
      var container = new PlcTagTablesContainer
      {
        UnitName = unitName ?? throw new ArgumentNullException(nameof(unitName))
      };

      return container;
    }
  }
}
