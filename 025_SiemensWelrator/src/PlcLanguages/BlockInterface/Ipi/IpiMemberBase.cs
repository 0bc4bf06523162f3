using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
  /// <summary>
  /// Represents a member of an interface or a member of a sub-member. Used for exchanging
  /// information about interface members.
  /// </summary>
  [DebuggerDisplay("{Name}")]
  [DebuggerTypeProxy(typeof (IpiMemberDebuggerProxy))]
  internal abstract class IpiMemberBase : IIpiMemberBase, IEnumerable<IpiMember>, IServiceProvider
  {
    /// <summary>
    /// View enhances context information (type context + hint below-PLC info) to members.
    /// </summary>
    private IpiMemberView m_MemberView;

    /// <summary>
    /// Gets the name of the instance.
    /// </summary>
    /// <value>The name of the instance.</value>
    public abstract string Name { get; set; }

    /// <summary>
    /// Gets the instance container.
    /// </summary>
    /// <value>The instance container.</value>
    public abstract IpiMemberContainerBase Children { get; }

    /// <summary>
    /// Gets the parent of this instance.
    /// </summary>
    /// <value>The parent of this instance.</value>
    public IpiMemberBase Parent { get; }

    protected IpiMemberBase(IpiMemberBase parent = null)
    {
      Parent = parent;
    }

    public IpiMemberView IpiMemberView
    {
      // The view is resolved once and cached: a member takes its parent's view, and a root without
      // a parent must itself be the view, so the cast throws for any other parentless member.
      get { return m_MemberView ?? (m_MemberView = this.Parent?.IpiMemberView ?? (IpiMemberView) this); }
    }

    /// <summary>
    /// Quoting is left to UnifiedStructureItemQuoting so names that need quotes come out in the
    /// same form as in structure views.
    /// </summary>
    public virtual string QuotedName => UnifiedStructureItemQuoting.CreateQuotedName(this.Name);
    public IEnumerator<IpiMember> GetEnumerator()
    {
      return Children.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Gets the service object of the specified type.
    /// </summary>
    /// <param name="serviceType">An object that specifies the type of service object to get.</param>
    /// <returns>
    /// A service object of type <paramref name="serviceType"/>.
    /// -or-
    /// null if there is no service object of type <paramref name="serviceType"/>.
    /// </returns>
    public abstract object GetService(Type serviceType);
  }

  [DebuggerDisplay("Children")]
  [DebuggerTypeProxy(typeof(IpiMemberCollectionDebuggerProxy))]
  internal class IpiMemberContainer : IpiMemberContainerBase
  {
    /// <summary>
    /// Stays null until the first member is added, so every method here treats null as an empty
    /// list.
    /// </summary>
    private List<IpiMember> m_Members;

    public IpiMemberContainer(IpiMemberBase owner)
      : base(owner)
    {
    }

    public override int ChildrenCount
    {
      get
      {
        if (m_Members == null)
          return 0;
        return m_Members.Count;
      }
    }

    public override IpiMember this[int index]
    {
      get
      {
        return m_Members[index];
      }
    }

    protected override IEnumerator<IpiMember> InternalGetEnumerator()
    {
      // A container that was never filled yields no items instead of throwing.
      return m_Members?.GetEnumerator() ?? Empty;
    }

    public override void AddMember(IpiMember member)
    {
      if (m_Members == null) m_Members = new List<IpiMember>(4);

      m_Members.Add(member);
    }

    internal override bool Contains(IpiMember value)
    {
      // Only objects whose exact runtime type is IpiMember can match; instances of subclasses
      // always return false.
      if (value.GetType() != typeof (IpiMember) || m_Members == null)
        return false;

      return m_Members.Contains(value);
    }

    internal override int IndexOf(IpiMember value)
    {
      if (m_Members == null)
        return -1;

      // The extra Contains check does not change the result, because IndexOf already returns -1
      // for a missing item.
      if (!m_Members.Contains(value))
        return -1;

      return m_Members.IndexOf(value);
    }

    internal override IpiMember FindByAccessPathPart(Welrator.Lang.Common.BlockInterface.AccessPathPart app)
    {
      if (m_Members != null)
      {
        return FindByAccessPathPart(m_Members, app);
      }

      return null;
    }

    /// <summary>
    /// Names are matched without regard to case. If no direct child matches, the search continues
    /// in the first base member with an empty root path, and that member is passed through
    /// transparently.
    /// </summary>
    private IpiMember FindByAccessPathPart(IEnumerable<IpiMember> members, Welrator.Lang.Common.BlockInterface.AccessPathPart app)
    {
      if (members == null)
      {
        return null;
      }

      IpiMember uniqueUnnamedMember = null;
      foreach (var member in members)
      {
        if (member.RelativeName.Equals(app.Name, StringComparison.InvariantCultureIgnoreCase))
          return member;

        // Only the first such member is remembered; later ones are never searched.
        if (uniqueUnnamedMember == null && member.IsBase && member.PathToRoot.IsEmpty())
          uniqueUnnamedMember = member;
      }

      // not found but there was an unnamed member - descend into unnamed members. E.g. VariableInSharedDataBlockForLinking="UnnamedMember.VariableInSharedDataBlockForLinking"
      if (uniqueUnnamedMember != null)
        return FindByAccessPathPart(uniqueUnnamedMember.Children, app);

      return null;
    }

    /// <summary>
    /// An exact start offset matches any member. An offset strictly inside a member matches only
    /// when it is a struct or an array, so the caller can descend into it. For example, a struct at
    /// bit 16 with a size of 32 bits matches 16 through 47.
    /// </summary>
    internal override IpiMember FindByRelativeOffset(uint relOffset)
    {
      if (m_Members == null)
      {
        return null;
      }

      foreach (var member in m_Members)
      {
        int startOffset = member.RelativeBitoffset;
        int endOffset = startOffset + member.CompleteBitsize;

        if (relOffset == startOffset)
          return member;

        var typeData = member.TypeData;
        if (typeData.IsStructured || typeData.IsArray)
        {
          if (startOffset < relOffset && endOffset > relOffset)
            return member;
        }
      }
      return null;
    }

     /// <summary>
     /// The indices are not used here; a member is chosen by its ID alone, and the first member
     /// with that ID wins.
     /// </summary>
     internal override IpiMember FindByIdAndIndices(uint id, int [] indices)
    {
      if (m_Members == null)
      {
        return null;
      }

      foreach (var member in m_Members)
      {
        if (member.Id == id)
        {
          return member;
        }
      }
      return null;
    }

    /// <summary>
    /// Each child is cloned with the new parent, so the copied tree does not point back into the
    /// original one.
    /// </summary>
    internal override IpiMemberContainerBase Clone(IpiMember newParent)
    {
      var newClone = new IpiMemberContainer(newParent);

      if (m_Members == null)
        return newClone;

      foreach (var oldClone in m_Members)
      {
        var member = oldClone.Clone(newParent);
        newClone.AddMember(member);
      }

      return newClone;
    }

    internal void Clear()
    {
      m_Members?.Clear();
    }

    /// <summary>
    /// An iterator property, so each read gives a new empty enumerator.
    /// </summary>
    internal static IEnumerator<IpiMember> Empty { get { yield break; } }
  }
}
