/*
 * Defines a data-contract type that records the section a virtual interface member belongs to and
 * a stored reference to the data member, visited through an IVirtualDataMemberDispatcher.
 */
using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  [DataContract(Name = "VirtualDataMember", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  [KnownType(typeof(VirtualDataMemberInformationStorage))]
  public abstract class VirtualDataMemberStorageBase
  {
    public abstract TOut Accept<TIn, TOut>(IVirtualDataMemberDispatcher<TIn, TOut> dispatcher, TIn data);
  }
  
  [DataContract(Name = "VirtualDataMemberInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class VirtualDataMemberInformationStorage : VirtualDataMemberStorageBase
  {
      [DataMember(Name = "Section")]
    private readonly Section m_Section;

    public Section Section
    {
      get { return this.m_Section; }
    }

      /// <summary>
      /// Declared as the reference base type; DataMemberReferenceStorageResolver can turn this
      /// stored reference into a live member.
      /// </summary>
      [DataMember(Name = "DataMember")]
    private readonly DataMemberReferenceStorageBase m_DataMember;

    public DataMemberReferenceStorageBase DataMember
    {
      get { return this.m_DataMember; }
    }
    /// <summary>
    /// Only the reference is null-checked; the section is stored as given.
    /// </summary>
    internal VirtualDataMemberInformationStorage(Section section, DataMemberReferenceStorageBase datamember)
      {
        if(datamember == null)
        {
          throw new ArgumentNullException("datamember");
        }
        this.m_Section = section;
        this.m_DataMember = datamember;
      }
    /// <summary>
    /// The dispatcher receives this whole object, so it sees both the section and the unresolved
    /// reference.
    /// </summary>
    public override TOut Accept<TIn, TOut>(IVirtualDataMemberDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
