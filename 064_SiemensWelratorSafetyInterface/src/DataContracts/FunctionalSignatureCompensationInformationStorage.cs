/*
 * Defines a data-contract type holding two integers, a list of original signature type/value
 * entries and a list of versioned compensation value sets. The outer Accept hands this object to
 * an IFunctionalSignatureCompensationDispatcher. The lists hold base types whose own Accept
 * methods dispatch further. Both lists are copied on construction and exposed read-only, so their
 * membership is fixed at creation and cannot be changed through the properties.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  [DataContract(Name = "FunctionalSignatureCompensation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  [KnownType(typeof(FunctionalSignatureCompensationInformationStorage))]
  public abstract class FunctionalSignatureCompensationStorageBase
  {
    public abstract TOut Accept<TIn, TOut>(IFunctionalSignatureCompensationDispatcher<TIn, TOut> dispatcher, TIn data);
  }

  [DataContract(Name = "FunctionalSignatureCompensationInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class FunctionalSignatureCompensationInformationStorage : FunctionalSignatureCompensationStorageBase
  {
        /// <summary>
        /// Stored as given; neither integer is range-checked.
        /// </summary>
        [DataMember(Name = "DataStoreVersion")]
    private readonly Int32 m_DataStoreVersion;

    public Int32 DataStoreVersion
    {
      get { return this.m_DataStoreVersion; }
    }

        [DataMember(Name = "TiaVersionToCompensate")]
    private readonly Int32 m_TiaVersionToCompensate;

    public Int32 TiaVersionToCompensate
    {
      get { return this.m_TiaVersionToCompensate; }
    }

      /// <summary>
      /// Elements are declared as the base type, and the base's KnownType attribute lets the
      /// serializer read the concrete subclass.
      /// </summary>
      [DataMember(Name = "OriginalSignatures")]
    private readonly List<FunctionalSignatureTypeValuesStorageBase> m_OriginalSignatures;

    public IEnumerable<FunctionalSignatureTypeValuesStorageBase> OriginalSignatures
    {
      get { return this.m_OriginalSignatures.AsReadOnly(); }
    }

      [DataMember(Name = "CompensationValues")]
    private readonly List<FunctionalSignatureVersionedTypeValuesStorageBase> m_CompensationValues;

    public IEnumerable<FunctionalSignatureVersionedTypeValuesStorageBase> CompensationValues
    {
      get { return this.m_CompensationValues.AsReadOnly(); }
    }
    internal FunctionalSignatureCompensationInformationStorage(Int32 datastoreversion, Int32 tiaversiontocompensate, IEnumerable<FunctionalSignatureTypeValuesStorageBase> originalsignatures, IEnumerable<FunctionalSignatureVersionedTypeValuesStorageBase> compensationvalues)
      {
        // A null list throws, while an empty list is accepted and yields an empty property.
        if(originalsignatures == null)
        {
          throw new ArgumentNullException("originalsignatures");
        }
        if(compensationvalues == null)
        {
          throw new ArgumentNullException("compensationvalues");
        }
        this.m_DataStoreVersion = datastoreversion;
        this.m_TiaVersionToCompensate = tiaversiontocompensate;
        this.m_OriginalSignatures = originalsignatures.ToList<FunctionalSignatureTypeValuesStorageBase>();
        this.m_CompensationValues = compensationvalues.ToList<FunctionalSignatureVersionedTypeValuesStorageBase>();
      }
    /// <summary>
    /// Dispatches only this outer object; visiting the list entries is left to the dispatcher.
    /// </summary>
    public override TOut Accept<TIn, TOut>(IFunctionalSignatureCompensationDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
