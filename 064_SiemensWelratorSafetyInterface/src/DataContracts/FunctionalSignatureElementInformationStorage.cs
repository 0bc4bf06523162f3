/*
 * Defines a data-contract type for one functional signature element: two strings and two unsigned
 * values, immutable after construction and read through an IFunctionalSignatureElementDispatcher.
 * The abstract base with its KnownType attribute lets lists declared with the base type, such as
 * the dedicated references signature list, carry this concrete class through serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  [DataContract(Name = "FunctionalSignatureElement", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  [KnownType(typeof(FunctionalSignatureElementInformationStorage))]
  public abstract class FunctionalSignatureElementStorageBase
  {
    public abstract TOut Accept<TIn, TOut>(IFunctionalSignatureElementDispatcher<TIn, TOut> dispatcher, TIn data);
  }

  [DataContract(Name = "FunctionalSignatureElementInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class FunctionalSignatureElementInformationStorage : FunctionalSignatureElementStorageBase
  {
        /// <summary>
        /// The DataMember names equal the property names, so the serialized element names follow
        /// these strings, not the m_ field names.
        /// </summary>
        [DataMember(Name = "Name")]
    private readonly string m_Name;

    public string Name
    {
      get { return this.m_Name; }
    }

        [DataMember(Name = "IdentityValue")]
    private readonly UInt32 m_IdentityValue;

    public UInt32 IdentityValue
    {
      get { return this.m_IdentityValue; }
    }

        [DataMember(Name = "SystemIdentityValue")]
    private readonly UInt32 m_SystemIdentityValue;

    public UInt32 SystemIdentityValue
    {
      get { return this.m_SystemIdentityValue; }
    }

        [DataMember(Name = "FunctionalElementType")]
    private readonly string m_FunctionalElementType;

    public string FunctionalElementType
    {
      get { return this.m_FunctionalElementType; }
    }

    /// <summary>
    /// Nothing is validated: either string may be null, and both numbers may take any value.
    /// </summary>
    internal FunctionalSignatureElementInformationStorage(string name, UInt32 identityvalue, UInt32 systemidentityvalue, string functionalelementtype)
      {
        this.m_Name = name;
        this.m_IdentityValue = identityvalue;
        this.m_SystemIdentityValue = systemidentityvalue;
        this.m_FunctionalElementType = functionalelementtype;
      }
    /// <summary>
    /// Only a null dispatcher throws.
    /// </summary>
    public override TOut Accept<TIn, TOut>(IFunctionalSignatureElementDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
