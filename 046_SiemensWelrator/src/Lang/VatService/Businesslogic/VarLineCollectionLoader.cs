using System.Collections.Generic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic
{
  /// <summary>
  /// The VarLineCollectionLoader is used to create the VarLineCollection completely or to keep VarLineCollection up to date.
  /// </summary>
  internal class VarLineCollectionLoader : IVarLineCollectionLoader
  {
    IList<int> m_TakeCareOfChangedLineUId;

    private IVarTableInternal Table
    {
      get;
      set;
    }

    internal VarLineCollectionLoader(IVarTableInternal table)
    {
      Table = table;
    }

    /// <summary>
    /// Loads the IVarLineCollection and creates the underlying row IVarLines.
    /// </summary>
    /// <param name="andStoreCheckedCollisions">Specifies whether the collisions of the checked values is to be stored.</param>
    /// <param name="takeCareOfChangedLineUId">The UIds of the lines that are reported as changed while the collection is created.</param>
    public void LoadVarLineCollection(bool andStoreCheckedCollisions, IList<int> takeCareOfChangedLineUId)
    {
      // The UIds are only visible while the collection is being created, so
      // LineWithUIdWasChangedByCheckAndAdapt returns false at any other time.
      m_TakeCareOfChangedLineUId = takeCareOfChangedLineUId;

      Table.CreateVarLineCollection();

      m_TakeCareOfChangedLineUId = null;

      // Checked states are applied only after the whole collection exists, because applying them
      // needs all values of the table.
      Table.ApplyCheckedStateDelayedCollision.ApplyCheckedState();

      if (andStoreCheckedCollisions)
      {
        // Collisions are stored after the states have been applied, so what gets stored reflects
        // the applied states.
        IStoreCheckedCollisions storeCheckedCollisions = new StoreCheckedCollisions();
        storeCheckedCollisions.StoreCheckedCollisons(Table);
      }
    }

    public bool LineWithUIdWasChangedByCheckAndAdapt(int uId)
    {
      if (m_TakeCareOfChangedLineUId == null)
        return false;

      return m_TakeCareOfChangedLineUId.Contains(uId);
    }
  }
}
