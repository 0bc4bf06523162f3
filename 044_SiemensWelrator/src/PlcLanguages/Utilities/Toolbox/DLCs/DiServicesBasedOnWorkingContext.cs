using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs
{
  /// <summary />
  public abstract class DiServicesBasedOnWorkingContextBase
  {
    #region Abstract
    /// <summary>
    /// WorkingContext aggregation must be provided by derived classes.
    /// </summary>
    protected abstract IWorkingContext WorkingContext { get; }
    #endregion Abstract

    #region Utilities
    /// <summary>
    /// Loads the dlc with the specified DLC dlcId.
    /// </summary>
    protected TDlc LoadDlc<TDlc>(DlcId<TDlc> dlcId, IDlcManager dlcManager = null)
    {
      // The given manager is used if passed, otherwise the one of the working context; the meaning
      // of the true flag is defined by LoadByDlcId.
      return (dlcManager ?? WorkingContext.DlcManager).LoadByDlcId(dlcId, true);
    }


    /// <summary>
    /// Loads the dlc with the name/id given in the dlcId.
    /// </summary>
    protected TDlc LoadDlc<TDlc>(string dlcId, IDlcManager dlcManager = null)
    {
      // Unlike TryLoadDlc, a null result is turned into an exception naming the requested id.
      TDlc result = TryLoadDlc<TDlc>(dlcId, dlcManager);
      if (result == null)
      {
        throw new InvalidOperationException("Can't load DLC " + dlcId);
      }

      return result;
    }


    /// <summary>
    /// Tries to load the dlc with the specified dlcId
    /// </summary>
    protected TDlc TryLoadDlc<TDlc>(string dlcId, IDlcManager dlcManager = null)
    {
      // The direct cast throws InvalidCastException if the loaded DLC is not a TDlc; a null result
      // passes through as null for reference types.
      return (TDlc)(dlcManager ?? WorkingContext.DlcManager).Load(dlcId);
    }


    /// <summary>
    /// Resolves a DLC dependency with the specified T.
    /// </summary>
    protected T ResolveDlc<T>() where T : class
    {
      // Resolution always goes through the working context resolver; there is no manager override
      // as in LoadDlc.
      return WorkingContext.DlcResolver.Get<T>();
    }


    /// <summary>
    /// Resolves a DLC dependency with the specified serviceId.
    /// </summary>
    protected T ResolveDlc<T>(string serviceId) where T : class
    {
      return WorkingContext.DlcResolver.Get<T>(serviceId);
    }
    #endregion Utilities
  }


  /// <summary>
  /// This class is a DLC-based services aggregation that implement the IWorkingContext interface.
  /// The class is abstract because contrete services in the aggregation shall be implemented in the derived class.
  /// </summary>
  public abstract class DiServicesBasedOnWorkingContext : DiServicesBasedOnWorkingContextBase
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    protected DiServicesBasedOnWorkingContext(IWorkingContext workingContext)
    {
      // The context is fixed at construction and cannot be null, so the helpers in the base class
      // can use it without checks.
      WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
    }


    /// <summary>
    /// Implementation of the WorkingContext aggregation.
    /// </summary>
    protected override IWorkingContext WorkingContext { get; }
  }
}
