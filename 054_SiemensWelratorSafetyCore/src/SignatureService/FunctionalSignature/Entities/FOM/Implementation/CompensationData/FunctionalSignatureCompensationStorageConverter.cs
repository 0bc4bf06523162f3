/*
 * Translates compensation data to and from its storage contract. Writing builds a
 * FunctionalSignatureCompensationInformationStorage directly, turning enums into ints and each
 * dictionary into a list of storage entries. Reading runs through visitors: Convert calls Accept
 * on the storage object, which calls back the matching Visit. That Visit in turn calls Accept on
 * each original-signature and compensation entry, passing the dictionary to fill. The bool
 * parameter only carries true through the dispatch, and the inner visits return true.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Common;
  using Siemens.Welrator.Safety.Interface.DataContracts;
  using Siemens.Welrator.Safety.Interface.SignatureService;
  
  internal class FunctionalSignatureCompensationStorageConverter : IStorageConverter<IFunctionalSignatureCompensationData, FunctionalSignatureCompensationStorageBase>,
    IFunctionalSignatureCompensationDispatcher<bool, IFunctionalSignatureCompensationData>, IFunctionalSignatureVersionedTypeValuesDispatcher<IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>>, bool>, IFunctionalSignatureTypeValuesDispatcher<IDictionary<FSignatureType, uint>, bool>
  {
    /// <summary>
    /// A null storage object throws before dispatch; the result is whatever the storage object's
    /// Accept returns, which for the information storage is the Visit below.
    /// </summary>
    public IFunctionalSignatureCompensationData Convert(FunctionalSignatureCompensationStorageBase instance)
    {
      if (instance == null)
      {
        throw new ArgumentNullException(nameof(instance));
      }
      return instance.Accept<bool, IFunctionalSignatureCompensationData>(this, true);
    }
    
    public FunctionalSignatureCompensationStorageBase Convert(IFunctionalSignatureCompensationData instance)
    {
      if (instance == null)
      {
        throw new ArgumentNullException(nameof(instance));
      }
      // Enums are written as their int values; for example, data with two signature versions of
      // three types each produces two versioned entries holding three type-value entries each, in
      // the dictionaries' enumeration order.
      return new FunctionalSignatureCompensationInformationStorage((int)instance.SignatureCompensationDataVersion,
                                                                   (int)instance.FunctionalSignatureCompensationNeededForVersion,
                                                                   this.CreateOriginalSignatureTypeValueStorage(instance.FunctionalSignatureOriginalSignatureValues),
                                                                   this.CreateVersionedTypeValueStorage(instance.FunctionalSignatureCompensationValues));
    }

    private IEnumerable<FunctionalSignatureVersionedTypeValuesStorageBase> CreateVersionedTypeValueStorage(IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>> instanceFunctionalSignatureCompensationValues)
    {
      IList<FunctionalSignatureVersionedTypeValuesStorageBase> versionedTypeValuesStorageBases = new List<FunctionalSignatureVersionedTypeValuesStorageBase>();
      foreach (KeyValuePair<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>> keyValuePair in instanceFunctionalSignatureCompensationValues)
      {
        IList<FunctionalSignatureTypeValueStorage> typeValueStorages = new List<FunctionalSignatureTypeValueStorage>();
        foreach (KeyValuePair<FSignatureType, uint> pair in keyValuePair.Value)
        {
          typeValueStorages.Add(new FunctionalSignatureTypeValueStorage((int)pair.Key, pair.Value));
        }
        versionedTypeValuesStorageBases.Add(new FunctionalSignatureVersionedTypeValueStorage((int)keyValuePair.Key, typeValueStorages));
      }
      return versionedTypeValuesStorageBases;
    }

    /// <summary>
    /// Original values have no version level, so they become a flat list of type-value entries.
    /// </summary>
    private IEnumerable<FunctionalSignatureTypeValuesStorageBase> CreateOriginalSignatureTypeValueStorage(IDictionary<FSignatureType, uint> instanceFunctionalSignatureOriginalSignatureValues)
    {
      IList<FunctionalSignatureTypeValuesStorageBase> typeValuesStorageBases = new List<FunctionalSignatureTypeValuesStorageBase>();
      foreach (KeyValuePair<FSignatureType, uint> pair in instanceFunctionalSignatureOriginalSignatureValues)
      {
        typeValuesStorageBases.Add(new FunctionalSignatureTypeValueStorage((int)pair.Key, pair.Value));
      }
      return typeValuesStorageBases;
    }

    /// <summary>
    /// Returns an empty V1 data object with no compensation or original values.
    /// </summary>
    public IFunctionalSignatureCompensationData CreateNew()
    {
      return new FunctionalSignatureCompensationData(FunctionalSignatureCompensationDataVersion.V1);
    }

    public IFunctionalSignatureCompensationData Visit(FunctionalSignatureCompensationInformationStorage storageData, bool data)
    {
      if (storageData == null)
      {
        throw new ArgumentNullException(nameof(storageData));
      }
      // A stored data format version that the enum does not define is read as 0 instead of
      // producing an undefined enum value; the same fallback applies to the version to compensate
      // below.
      IFunctionalSignatureCompensationData functionalSignatureCompensationData = new FunctionalSignatureCompensationData((FunctionalSignatureCompensationDataVersion)(Enum.IsDefined(typeof(FunctionalSignatureCompensationDataVersion), storageData.DataStoreVersion) ? storageData.DataStoreVersion : 0))
      {
        FunctionalSignatureCompensationNeededForVersion = (FunctionalSignatureVersion)(Enum.IsDefined(typeof(FunctionalSignatureVersion), storageData.TiaVersionToCompensate) ? storageData.TiaVersionToCompensate : 0)
      };
      // Each entry adds itself to the original-values dictionary through the type-value Visit
      // below.
      foreach (FunctionalSignatureTypeValuesStorageBase originalSignature in storageData.OriginalSignatures)
      {
        originalSignature.Accept<IDictionary<FSignatureType, uint>, bool>(this, functionalSignatureCompensationData.FunctionalSignatureOriginalSignatureValues);
      }
      foreach (FunctionalSignatureVersionedTypeValuesStorageBase valuesStorageBase in storageData.CompensationValues)
      {
        valuesStorageBase.Accept<IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>>, bool>(this, functionalSignatureCompensationData.FunctionalSignatureCompensationValues);
      }
      return functionalSignatureCompensationData;
    }

    public bool Visit(FunctionalSignatureTypeValueStorage storageData, IDictionary<FSignatureType, uint> data)
    {
      if (storageData == null)
      {
        throw new ArgumentNullException(nameof(storageData));
      }
      if (data == null)
      {
        throw new ArgumentNullException(nameof(data));
      }
      // The dictionaries built in this file are Dictionary instances, whose Add throws
      // ArgumentException on a repeated key, so a stored list with the same signature type twice
      // fails the whole read.
      data.Add((FSignatureType)storageData.SignatureType, storageData.SignatureValue);
      return true;
    }

    public bool Visit(FunctionalSignatureVersionedTypeValueStorage storageData, IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>> data)
    {
      if (storageData == null)
      {
        throw new ArgumentNullException(nameof(storageData));
      }
      if (data == null)
      {
        throw new ArgumentNullException(nameof(data));
      }
      IDictionary<FSignatureType, uint> functionalSignatureValues = new Dictionary<FSignatureType, uint>();
      // A missing value list is read as an empty set of values for that version, not skipped.
      if (storageData.CompensationValue != null)
      {
        foreach (FunctionalSignatureTypeValueStorage typeValueStorage in storageData.CompensationValue)
        {
          typeValueStorage.Accept<IDictionary<FSignatureType, uint>, bool>(this, functionalSignatureValues);
        }
      }
      // Unlike the top-level fields, the version is cast as stored; a repeated version throws
      // ArgumentException from Add.
      data.Add((FunctionalSignatureVersion)storageData.SignatureVersion, functionalSignatureValues);
      return true;
    }
  }
}
