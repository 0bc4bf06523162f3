/*
 * Defines a data-contract type holding one signed signature type number and one unsigned signature
 * value, visited through an IFunctionalSignatureTypeValuesDispatcher.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  [DataContract(Name = "FunctionalSignatureTypeValues", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  [KnownType(typeof(FunctionalSignatureTypeValueStorage))]
  public abstract class FunctionalSignatureTypeValuesStorageBase
  {
    public abstract TOut Accept<TIn, TOut>(IFunctionalSignatureTypeValuesDispatcher<TIn, TOut> dispatcher, TIn data);
  }

  [DataContract(Name = "FunctionalSignatureTypeValue", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class FunctionalSignatureTypeValueStorage : FunctionalSignatureTypeValuesStorageBase
  {
        /// <summary>
        /// The type is signed while the value is unsigned. The serialized form keeps each field's
        /// own type, so changing either type changes the contract.
        /// </summary>
        [DataMember(Name = "SignatureType")]
    private readonly Int32 m_SignatureType;

    public Int32 SignatureType
    {
      get { return this.m_SignatureType; }
    }

        [DataMember(Name = "SignatureValue")]
    private readonly UInt32 m_SignatureValue;

    public UInt32 SignatureValue
    {
      get { return this.m_SignatureValue; }
    }

    /// <summary>
    /// Any pair is accepted; no check ties a type number to a value range.
    /// </summary>
    internal FunctionalSignatureTypeValueStorage(Int32 signaturetype, UInt32 signaturevalue)
      {
        this.m_SignatureType = signaturetype;
        this.m_SignatureValue = signaturevalue;
      }
    /// <summary>
    /// Throws for a null dispatcher, otherwise returns whatever its Visit produces for this entry.
    /// </summary>
    public override TOut Accept<TIn, TOut>(IFunctionalSignatureTypeValuesDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
