/*
 * Wraps one compensation data object and the storage it belongs to. The properties read and write
 * the data object directly, Save writes it to the storage, and Remove deletes it from storage and
 * then disposes the wrapper. After disposal the storage reference is dropped and Save or Remove
 * throw ObjectDisposedException, while the property accessors still work on the data object.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData
{
  using System;
  using System.Collections.Generic;
  using Siemens.Automation.CommonServices.Diagnostics;
  using Siemens.Welrator.Safety.Interface.Common;
  using Siemens.Welrator.Safety.Interface.SignatureService;
  using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
  
  internal class FunctionalSignatureCompensation : IFunctionalSignatureCompensation
  {
    private readonly IFunctionalSignatureCompensationData m_FunctionalSignatureCompensationData;
    /// <summary>
    /// Not readonly because Dispose clears it; it is null only after disposal.
    /// </summary>
    private IStorage<IFunctionalSignatureCompensationData> m_SignatureCompensationStorage;
    private bool m_Disposed;

    public FunctionalSignatureCompensation(IFunctionalSignatureCompensationData functionalSignatureCompensationData, IStorage<IFunctionalSignatureCompensationData> signatureCompensationStorage)
    {
      m_FunctionalSignatureCompensationData = functionalSignatureCompensationData;
      m_SignatureCompensationStorage = signatureCompensationStorage;
    }

    public FunctionalSignatureCompensationDataVersion SignatureCompensationDataVersion
    {
      get
      {
        return this.m_FunctionalSignatureCompensationData.SignatureCompensationDataVersion;
      }

      set
      {
        this.m_FunctionalSignatureCompensationData.SignatureCompensationDataVersion = value;
      }
    }

    public FunctionalSignatureVersion FunctionalSignatureCompensationNeededForVersion
    {
      get
      {
        return this.m_FunctionalSignatureCompensationData.FunctionalSignatureCompensationNeededForVersion;
      }

      set
      {
        this.m_FunctionalSignatureCompensationData.FunctionalSignatureCompensationNeededForVersion = value;
      }
    }

    public IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>> FunctionalSignatureCompensationValues
    {
      get
      {
        return this.m_FunctionalSignatureCompensationData.FunctionalSignatureCompensationValues;
      }
    }

    public IDictionary<FSignatureType, uint> FunctionalSignatureOriginalSignatureValues
    {
      get
      {
        return this.m_FunctionalSignatureCompensationData.FunctionalSignatureOriginalSignatureValues;
      }
    }

    /// <summary>
    /// On a miss the out value is a new empty dictionary rather than null, so callers may read it
    /// without a check; on a hit it is the stored dictionary itself, so changes to it change the
    /// data object.
    /// </summary>
    public bool TryGetCompensationValuesForVersion(FunctionalSignatureVersion functionalSignatureVersion, out IDictionary<FSignatureType, uint> compensationValues)
    {
      if (this.FunctionalSignatureCompensationValues.ContainsKey(functionalSignatureVersion))
      {
        compensationValues = this.FunctionalSignatureCompensationValues[functionalSignatureVersion];
        return true;
      }
      compensationValues = new Dictionary<FSignatureType, uint>();
      return false;
    }

    /// <summary>
    /// Writes the current data object, including any edits made through the properties or the
    /// returned dictionaries, to the storage.
    /// </summary>
    public void Save(bool asNewestVersion = true)
    {
      this.CheckForDisposed();
      this.m_SignatureCompensationStorage.Store(this.m_FunctionalSignatureCompensationData);
    }

    /// <summary>
    /// The storage entry is removed before disposal, so ObjectDisposed subscribers see it already
    /// gone; a second Remove throws.
    /// </summary>
    public void Remove()
    {
      this.CheckForDisposed();
      this.m_SignatureCompensationStorage.Remove();
      this.Dispose();
    }

    public void Dispose()
    {
      // The flag makes repeated calls raise ObjectDisposed only once.
      if (!this.m_Disposed)
      {
        this.m_Disposed = true;
        m_SignatureCompensationStorage = null;
        this.OnDisposed(EventArgs.Empty);
      }
    }

    public event EventHandler ObjectDisposed;

    private void OnDisposed(EventArgs e)
    {
      // The delegate is copied first, so a subscriber removed on another thread between the check
      // and the call cannot cause a null invocation.
      EventHandler eventArgs = ObjectDisposed;
      if (eventArgs != null)
      {
        eventArgs(this, e);
      }
    }

    private void CheckForDisposed()
    {
      if (this.m_Disposed)
      {
        throw new ObjectDisposedException("KnowHowProtectedFunctionalSignature has been disposed!");
      }
    }
  }
}
