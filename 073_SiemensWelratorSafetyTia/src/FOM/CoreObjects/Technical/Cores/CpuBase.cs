/*
 * Base for fail-safe CPU objects. It lazily creates and caches CPU information and the fail-safe
 * CPU model from the factory, and turns block query results into fail-safe block objects.
 * GetAllBlocks reuses one cached query collection with relations, which Dispose releases. The two
 * snapshot properties run a fresh query each time and dispose it after copying its live entries
 * into a list. Entries that are deleted, being deleted or invalid are skipped in every conversion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  internal abstract class CpuBase : ProgrammableDevice, ICpuBase, IProvideFBlocksSnapshot
  {
    #region Private members

    private ICpuInformation m_CpuInformation;
    private ICoreObjectCollection m_AllBlocks;

    #endregion // Private members

    #region Properties

    private IFCpuModel FCpuModel { get; set; }

    private IBlockQueries BlockQueries => FomTechnicalCoreObjectsBlFactory.GetBlockQueries();

    #endregion // Properties

    #region ICpuBase

    public ICpuInformation CpuInformation
    {
      get
      {
        CheckForIsValid();

        // Validity is checked on every read, but the information object is created only once per
        // instance, unless the factory returns null.
        return m_CpuInformation ?? (m_CpuInformation = FomTechnicalCoreObjectsBlFactory.CreateCpuInformation(CoreObject));
      }
    }

    public Siemens.Welrator.Lang.PlcLibrary.DOLExternal.VelvoTroLibTargetAccess LibTargetAccess
    {
      get
      {
        // The cast assumes the target facade returns an VELVOTROInfo for this core object and throws
        // otherwise.
        var plcInfo = (VELVOTROInfo)FomTechnicalCoreObjectsBlFactory.CreateIecplTargetPublicFacade().GetTargetInfo(CoreObject);
        return plcInfo.PlcLibrary;
      }
    }

    public IFCpuModel CpuModel => FCpuModel ?? (FCpuModel = FomTechnicalCoreObjectsBlFactory.CreateFCpuModel(CoreObject));

    /// <exception cref="ObjectDisposedException">Object has been disposed.</exception>
    public IEnumerable<IOfflineBlockBase> GetAllBlocks()
    {
      CheckForDisposed();
      return CreateCollectionOfTFor<IOfflineBlockBase>(AllBlocksCoreObjectCollection);
    }

    /// <exception cref="ObjectDisposedException">Object has been disposed.</exception>
    public IEnumerable<ISwUnit> GetAllSoftwareUnits()
    {
      CheckForDisposed();
      return SwUnitFacade.GetAllFUnits();
    }

    #endregion // ICpuBase

    #region IProvideFBlocksSnapshot

    public IEnumerable<IFBlock> AllFBlocksSnapshot
    {
      get
      {
        // The query is disposed when the using block ends. The returned sequence stays usable
        // because CreateCollectionOfTFor has already copied the blocks into a List.
        using (var coreObjectCollection = BlockQueries.GetQueryForAllFBlocks(CoreObject, CollectionFlag.None))
        {
          return CreateCollectionOfTFor<IFBlock>(coreObjectCollection);
        }
      }
    }

    public IEnumerable<IOfflineBlockBase> AllBlocksSnapshot
    {
      get
      {
        using (var coreObjectCollection = BlockQueries.GetQueryForAllBlocks(CoreObject, CollectionFlag.None))
        {
          return CreateCollectionOfTFor<IOfflineBlockBase>(coreObjectCollection);
        }
      }
    }

    #endregion // IProvideFBlocksSnapshot

    public override void Dispose()
    {
      // Clearing the field after disposal keeps a second Dispose call from disposing the
      // collection twice.
      if (m_AllBlocks != null)
      {
        m_AllBlocks.Dispose();
        m_AllBlocks = null;
      }
      base.Dispose();
    }

    protected CpuBase(ICoreObject coreObject, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IFailsafeObjectFactory failsafeObjectFactory, IFOnlineDlc fOnlineDlc)
      : base(coreObject, fomTechnicalCoreObjectsBlFactory, failsafeObjectFactory)
    {
      if (fOnlineDlc == null) throw new ArgumentNullException(nameof(fOnlineDlc));
      FOnlineDlc = fOnlineDlc;
    }

    #region Properties

    protected IFOnlineDlc FOnlineDlc { get; }

    #endregion // Properties

    #region Private properties

    /// <summary>
    /// Created on the first GetAllBlocks call with CollectionFlag.WithRelations and kept until
    /// Dispose. Repeated calls therefore enumerate the same collection instead of querying again.
    /// </summary>
    private ICoreObjectCollection AllBlocksCoreObjectCollection => m_AllBlocks ?? (m_AllBlocks = BlockQueries.GetQueryForAllBlocks(CoreObject, CollectionFlag.WithRelations));

    #endregion // Private properties

    #region Private Methods

    /// <summary>
    /// Creates an Collection of offline blocks with the given type.
    /// </summary>
    /// <typeparam name="T">Type of the blocks.</typeparam>
    /// <param name="coreObjectCollection">Collection with the coreobject.</param>
    private IEnumerable<T> CreateCollectionOfTFor<T>(ICoreObjectCollection coreObjectCollection) where T : class, IOfflineBlockBase
    {
      var retVal = new List<T>();
      foreach (ICoreObject coreObject in coreObjectCollection)
      {
        if (TryCreateBlockForValue(coreObject, out T block))
        {
          retVal.Add(block);
        }
      }
      return retVal;
    }

    /// <summary>
    /// Try to create a block from a given value.
    /// </summary>
    /// <param name="coreObject">The CoreObject.</param>
    /// <param name="block">The block from the given value.</param>
    /// <returns>True if the value is valid or false if the value is invalid.</returns>
    private bool TryCreateBlockForValue<T>(ICoreObject coreObject, out T block) where T : class, IOfflineBlockBase
    {
      // Deleted, deleting or invalid core objects yield false and a null block, so callers leave
      // them out. For example, a collection of five entries with one being deleted produces four
      // blocks.
      if (coreObject.IsDeleted || coreObject.IsDeleting || !coreObject.IsValid)
      {
        block = null;
        return false;
      }

      // The factory is cast to its core-object-keyed generic form to create the requested block
      // type. A factory that lacks that interface causes InvalidCastException here.
      block = ((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).Create<T>(coreObject);
      return true;
    }
    #endregion // Private Methods

  }
}
