/*
 * Groups the initialisation elements of a CCorr array's elements under a single protection element
 * for the array. Children are added one at a time after a check that they belong to this array.
 * Protect later writes each child's value into the block evtalinble's value database in one pass.
 * The array element supplies no value of its own.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ProtectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class NewGlobalDataConceptCCorrArrayProtectionElement : ProtectionElementBase, ICCorrArrayProtectionElement, IDataMemberInitProtectionElement, IProtectionElement
  {
    private readonly IBlockEvtalinble m_BlockEvtalinble;
    private readonly IFailsafeCodedProtectionFactory m_FailsafeCodedProtectionFactory;
    private readonly List<IDataMemberInitProtectionElement> m_Children;

    public ICompileInterfaceMember DataMember { get; }

    public NewGlobalDataConceptCCorrArrayProtectionElement(ICompileInterfaceMember arrayMember, IBlockEvtalinble blockEvtalinble, IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory)
    {
      if (arrayMember == null)
        throw new ArgumentNullException("arrayMember");
      // Only members in ARRAY context are accepted; Add then checks each child against this
      // member.
      if (!((IInterfaceMember) arrayMember).AreYouA(DataMemberContext.ARRAY))
        throw new ArgumentOutOfRangeException("arrayMember");
      this.DataMember = arrayMember;
      this.m_BlockEvtalinble = blockEvtalinble;
      this.m_Children = new List<IDataMemberInitProtectionElement>();
      this.m_FailsafeCodedProtectionFactory = failsafeCodedProtectionFactory;
    }

    public void Add(IDataMemberInitProtectionElement child)
    {
      if (child == null)
        throw new ArgumentNullException("child");
      // A child whose parent is a different member is rejected with ArgumentOutOfRangeException,
      // so one array's group cannot hold another array's elements.
      if (!object.Equals((object) child.DataMember.Parent, (object) this.DataMember))
        throw new ArgumentOutOfRangeException("child");
      this.m_Children.Add(child);
    }

    public bool SetValueActive
    {
      get
      {
        return false;
      }
    }

    public override void Protect()
    {
      // One converter, chosen from the array's operand type, serves every child, since all
      // children are elements of this same array.
      ICodedProtectionValueConverter protectionValueConverter = this.m_FailsafeCodedProtectionFactory.CreateValueConverter(this.DataMember.TypeData.OperandType);
      IValueDatabaseInstance<long> instance = this.m_BlockEvtalinble.ValueDatabase.GetTypeInstance<long>();
      // Each child's pre-coded value is requested with input 0, so the result depends on the
      // child's own stored state; with no children added, nothing is written.
      foreach (IDataMemberInitProtectionElement child in this.m_Children)
        instance.SetValue(child.DataMember, protectionValueConverter.ConvertValue(child.GetValue(this.m_BlockEvtalinble, ValueDatabaseType.PreCoded, 0L)), (ValueDatabaseType) 4);
    }

    public long GetValue(IBlockEvtalinble evtalinble, ValueDatabaseType type, long value)
    {
      // The array holds no value of its own (SetValueActive is false): Protect sets its children's values.
      throw new InvalidOperationException("The array's values are set through its children.");
    }

    /// <summary>
    /// Matching is by equality with the array member; GlobalDataMemberInit uses this to find the
    /// existing group for a parent.
    /// </summary>
    public bool IsAssociatedWith(ICompileInterfaceMember dataMember)
    {
      return object.Equals((object) this.DataMember, (object) dataMember);
    }
  }
}
