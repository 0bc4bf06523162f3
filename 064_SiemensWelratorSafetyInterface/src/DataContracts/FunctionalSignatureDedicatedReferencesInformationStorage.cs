/*
 * Defines a data-contract type pairing an unsigned checksum with a list of functional signature
 * elements, dispatched to an IFunctionalSignatureDedicatedReferencesDispatcher by Accept.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  [DataContract(Name = "FunctionalSignatureDedicatedReferencesInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class FunctionalSignatureDedicatedReferencesInformationStorage : FunctionalSignatureDedicatedReferencesStorageBase
  {
        /// <summary>
        /// Stored as given; nothing here computes the checksum or compares it against the list.
        /// </summary>
        [DataMember(Name = "CheckSum")]
    private readonly UInt32 m_CheckSum;

    public UInt32 CheckSum
    {
      get { return this.m_CheckSum; }
    }

      [DataMember(Name = "FunctionalSignatureList")]
    private readonly List<FunctionalSignatureElementStorageBase> m_FunctionalSignatureList;

    public IEnumerable<FunctionalSignatureElementStorageBase> FunctionalSignatureList
    {
      get { return this.m_FunctionalSignatureList.AsReadOnly(); }
    }
    /// <summary>
    /// Copies the sequence into a new list, so later changes to the caller's source do not show
    /// through the read-only property. A null sequence throws, while an empty one is allowed.
    /// </summary>
    internal FunctionalSignatureDedicatedReferencesInformationStorage(UInt32 checksum, IEnumerable<FunctionalSignatureElementStorageBase> functionalsignaturelist)
      {
        if(functionalsignaturelist == null)
        {
          throw new ArgumentNullException("functionalsignaturelist");
        }
        this.m_CheckSum = checksum;
        this.m_FunctionalSignatureList = functionalsignaturelist.ToList<FunctionalSignatureElementStorageBase>();
      }
    /// <summary>
    /// Rejects a null dispatcher before calling its Visit overload for this type.
    /// </summary>
    public override TOut Accept<TIn, TOut>(IFunctionalSignatureDedicatedReferencesDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
