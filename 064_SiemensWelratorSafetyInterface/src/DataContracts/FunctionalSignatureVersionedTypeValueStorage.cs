/*
 * Defines a data-contract type that groups a signed version number with a list of signature
 * type/value entries, visited through an IFunctionalSignatureVersionedTypeValuesDispatcher. Its
 * base is the element type of the compensation values list in the compensation information type,
 * which gives one set of entries per version.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  [DataContract(Name = "FunctionalSignatureVersionedTypeValues", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  [KnownType(typeof(FunctionalSignatureVersionedTypeValueStorage))]
  public abstract class FunctionalSignatureVersionedTypeValuesStorageBase
  {
    public abstract TOut Accept<TIn, TOut>(IFunctionalSignatureVersionedTypeValuesDispatcher<TIn, TOut> dispatcher, TIn data);
  }
  
  [DataContract(Name = "FunctionalSignatureVersionedTypeValue", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class FunctionalSignatureVersionedTypeValueStorage : FunctionalSignatureVersionedTypeValuesStorageBase
  {
        [DataMember(Name = "SignatureVersion")]
    private readonly Int32 m_SignatureVersion;

    public Int32 SignatureVersion
    {
      get { return this.m_SignatureVersion; }
    }

      /// <summary>
      /// Unlike the other lists, the elements are typed as the concrete
      /// FunctionalSignatureTypeValueStorage rather than its base, so only that class can be stored
      /// here.
      /// </summary>
      [DataMember(Name = "CompensationValue")]
    private readonly List<FunctionalSignatureTypeValueStorage> m_CompensationValue;

    public IEnumerable<FunctionalSignatureTypeValueStorage> CompensationValue
    {
      get { return this.m_CompensationValue.AsReadOnly(); }
    }
    internal FunctionalSignatureVersionedTypeValueStorage(Int32 signatureversion, IEnumerable<FunctionalSignatureTypeValueStorage> compensationvalue)
      {
        // A null sequence throws, and an empty one yields a version with no entries. The input is
        // copied, so the caller keeps no handle on the stored list.
        if(compensationvalue == null)
        {
          throw new ArgumentNullException("compensationvalue");
        }
        this.m_SignatureVersion = signatureversion;
        this.m_CompensationValue = compensationvalue.ToList<FunctionalSignatureTypeValueStorage>();
      }
    public override TOut Accept<TIn, TOut>(IFunctionalSignatureVersionedTypeValuesDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
