/*
 * Exposes the interface of one UDT. Its single UDT section is created through the factory with
 * this object as the parent, so that section reads the UDT's root member directly. ByteLength and
 * the member data view come from the UDT's type block. AllNestedUdts lists the UDTs used by any
 * member at any depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using MemoryLayout = global::Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal sealed class UdtInterface : InterfaceBase, ITypeInterface
  {
    private const ViewElements MemberDataViewElements = ViewElements.AllElements;

    public UdtInterface(IUdt udt, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
        : base(fomTechnicalCoreObjectsBlFactory)
    {
        if (udt == null)
            throw new ArgumentNullException("udt");

        Udt = udt;

        // The section map holds only the Section.UDT key.
        m_Sections = CreateTypeSection();
    }

    private IDictionary<Section, IInterfaceSection> CreateTypeSection()
    {
      return new Dictionary<Section, IInterfaceSection>
        {
          {Section.UDT, m_FomTechnicalCoreObjectsBlFactory.CreateInterfaceSection(Section.UDT, this)}
        };
    }

    public IUdt Udt { get; }

    public IEnumerable<IUdt> AllNestedUdts
    {
      get { return AllMembers.Where(t => t.IsUdt).Select(t => t.Udt); }
    }

    public override int ByteLength
    {
      get
      {
        // The optimized bit size is divided by 8 in integer arithmetic, so a partial byte is
        // dropped: 12 bits gives 1.
        return GetMemberDataView().BlockMemoryLayout.Datatype
                                   .GetSize(MemoryLayout.MemoryLayoutKind.Optimized).BitSize / 8;
      }
    }
    protected override IMemberDataView GetMemberDataView()
    {
      // A new view with all elements is created on every call; none is cached.
      return MemberViewUtils.CreateMemberDataView(TypeBlock.CoreObject, MemberDataViewElements);
    }

    private IUserDataType TypeBlock { get { return Udt.TypeBlock; } }

    public void Dispose()
    {
      if (!m_Disposed)
      {        
        m_Disposed = true;
      }
    }

    private bool m_Disposed;
  }
}
