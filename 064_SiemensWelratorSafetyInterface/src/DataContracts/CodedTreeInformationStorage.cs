/*
 * Defines a data-contract type that serializes a boolean flag and a list of virtual interface
 * members, read back through a visitor. The abstract base carries the contract name and, through
 * KnownType, lets the serializer accept the concrete subclass wherever the base is declared.
 * Accept hands the instance and the caller's data to the matching Visit overload of an
 * ICodedTreeDispatcher.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
  [DataContract(Name = "CodedTree", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  [KnownType(typeof(CodedTreeInformationStorage))]
  public abstract class CodedTreeStorageBase
  {
    public abstract TOut Accept<TIn, TOut>(ICodedTreeDispatcher<TIn, TOut> dispatcher, TIn data);
  }

  [DataContract(Name = "CodedTreeInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
  public class CodedTreeInformationStorage : CodedTreeStorageBase
  {
    [DataMember(Name = "AlwaysNeedsDCorr")]
    private readonly Boolean m_AlwaysNeedsDCorr;

    public Boolean AlwaysNeedsDCorr
    {
      get { return this.m_AlwaysNeedsDCorr; }
    }

      /// <summary>
      /// On deserialization the serializer fills this field directly and no constructor runs, so
      /// the constructor's null check applies only to instances built in code.
      /// </summary>
      [DataMember(Name = "VirtualInterfaceMembers")]
    private readonly List<VirtualDataMemberStorageBase> m_VirtualInterfaceMembers;

    public IEnumerable<VirtualDataMemberStorageBase> VirtualInterfaceMembers
    {
      // Wrapped read-only, so callers cannot add or remove members.
      get { return this.m_VirtualInterfaceMembers.AsReadOnly(); }
    }

      internal CodedTreeInformationStorage(Boolean alwaysneedsdcorr, IEnumerable<VirtualDataMemberStorageBase> virtualinterfacemembers)
      {
        if(virtualinterfacemembers == null)
        {
          throw new ArgumentNullException("virtualinterfacemembers");
        }
        this.m_AlwaysNeedsDCorr = alwaysneedsdcorr;
        // Copied into a new list, so later changes to the caller's sequence do not reach this
        // object.
        this.m_VirtualInterfaceMembers = virtualinterfacemembers.ToList<VirtualDataMemberStorageBase>();
      }
    public override TOut Accept<TIn, TOut>(ICodedTreeDispatcher<TIn, TOut> dispatcher, TIn data)
    {
      if(dispatcher == null)
      {
        throw new ArgumentNullException("dispatcher");
      }
      return dispatcher.Visit(this, data);
    }

  }
}
