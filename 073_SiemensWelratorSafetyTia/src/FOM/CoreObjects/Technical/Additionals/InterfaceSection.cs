/*
 * Wraps one section of a block or UDT interface as a collection of data members that can be
 * listed, looked up by name, added, inserted and deleted. The constructor picks how the raw member
 * container is found. For a UDT it is the parent's root member itself; for a block it is the
 * matching section under that root. The container is held in a WeaklyCachedField with a check that
 * rejects disposed containers, and every operation reads it through m_SectionNavigator.Value. Raw
 * IMember children are wrapped into IFDataMember objects by the factory, again on every
 * enumeration or lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class InterfaceSection : IInterfaceSection
  {
    /// <summary>
    /// Only parent and the factory are checked for null. The text resolver is used only when a
    /// variable is created with a comment.
    /// </summary>
    public InterfaceSection(Section section, IBlockRootMemberProvider parent, IFomTechnicalCoreObjectsBlFactory technicalCoreObjectsBlFactory,
                             IMultiLanguageBlockTextResolver multiLanguageBlockTextResolver)
    {
      if (parent == null)
        throw new ArgumentNullException("parent");

      if (technicalCoreObjectsBlFactory == null)
        throw new ArgumentNullException("technicalCoreObjectsBlFactory");

      ParentInterface = parent;
      Section = section;
      m_TechnicalCoreObjectsBlFactory = technicalCoreObjectsBlFactory;
      m_MultiLanguageBlockTextResolver = multiLanguageBlockTextResolver;

      // The chosen function is stored rather than called, so the container is found on first use
      // and again whenever the cached one has been disposed.
      m_SectionNavigator =
        new WeaklyCachedField<IMemberContainer>(GetSectionMemberContainerFunc(), x => !x.IsDisposed);
    }

    /// <summary>
    /// A UDT interface has no sub-sections, so its root member holds the variables directly. A
    /// block root is divided into sections such as IN or Static.
    /// </summary>
    private Func<IMemberContainer> GetSectionMemberContainerFunc()
    {
      if (Section == Section.UDT)
      {
        return GetUdtSectionMemberContainer;
      }
      else
      {
        return GetBlockSectionMemberContainer;
      }
    }

    private IMemberContainer GetUdtSectionMemberContainer()
    {
      return ParentInterface.RootMember;
    }

    private IMemberContainer GetBlockSectionMemberContainer()
    {
      return MemberViewUtils.GetSection(ParentInterface.RootMember, Section, true);
    }

    private IBlockRootMemberProvider ParentInterface { get; }

    public bool HasVariable(string variableName)
    {
      // The container's name indexer yields null for an unknown name; every name lookup in this
      // class relies on that.
      return m_SectionNavigator.Value.Children[variableName] != null;
    }

    public void DeleteAllVariables()
    {
      // ToList takes a snapshot first, because deleting members while enumerating the live
      // children would change the collection being iterated.
      foreach (var member in Children.ToList())
      {
        member.DeleteVariable();
      }
    }

    public IFDataMember AddVariable(CreationParameters creationParameters, VariableSettings settings, MultiLanguageString commentText)
    {
      // An index of -1 tells CreateChild to append instead of insert.
      return CreateVariable(creationParameters, -1, settings, commentText);
    }

    public IFDataMember InsertVariableAt(CreationParameters creationParameters, int index, VariableSettings settings, MultiLanguageString commentText)
    {
      return CreateVariable(creationParameters, index, settings, commentText);
    }

    /// <summary>
    /// The order of steps matters. The read-only check comes first so nothing is changed on
    /// failure. The settings and comment are then written into creationParameters before the child
    /// is created. The comment attribute is built for Block, which throws for a UDT section, so a
    /// non-null comment works only in block sections. If the container names the new member
    /// differently from the requested name, an exception is thrown instead of returning a member
    /// under an unexpected name.
    /// </summary>
    private IFDataMember CreateVariable(CreationParameters creationParameters, int index, VariableSettings settings, MultiLanguageString commentText)
    {
      if (IsReadOnly())
        throw new InvalidOperationException("Cannot add Variable, because section is readonly, call IsUserDeletable before");

      FDataMember.SetSettings(creationParameters, settings);

      if (commentText != null)
        creationParameters.Comment = m_MultiLanguageBlockTextResolver.CreateCoreTextAttributeFor(Block, commentText);

      var newMember = CreateChild(creationParameters, index);

      if (newMember.Name != creationParameters.Name)
        throw new InvalidOperationException("The create data member name is different to defined name. " + newMember.Name +
          "!=" + creationParameters.Name);

      // The result is fetched again by name so the caller gets a member wrapped by the factory
      // rather than the raw IMember.
      return GetVariableByName(creationParameters.Name);
    }

    private IMember CreateChild(CreationParameters creationParameters, int insertPosition)
    {
      if (insertPosition == -1)
      {
        return m_SectionNavigator.Value.Children.Add(creationParameters);
      }

      return m_SectionNavigator.Value.Children.Insert(insertPosition, creationParameters);
    }

    public IFDataMember GetVariableByName(string variableName)
    {
      var fDataMember = GetChildByNameOrDefault(variableName);

      if (fDataMember == null)
        throw new InvalidOperationException("No Variable " + variableName + " found in block interface - call HasVariable before calling GetVariableByName");

      return fDataMember;
    }

    public bool IsReadOnly()
    {
      return m_SectionNavigator.Value.Children.IsReadOnly;
    }

    public IOfflineBlockBase Block
    {
      get
      {
        // Only a parent that is an IBlockInterface has a block. A UDT parent reaches the throw
        // below.
        var blockInterface = ParentInterface as IBlockInterface;

        if (blockInterface != null)
          return blockInterface.Block;

        throw new InvalidOperationException("can't get Block of a section, which is not a block (e.g. UDT)");
      }
    }

    public Section Section { get; }

    private IFDataMember CreateDataMemberForMember(IMember item)
    {
      return m_TechnicalCoreObjectsBlFactory.CreateFDataMember(item, ParentInterface);
    }

    public IEnumerable<IFDataMember> Children
    {
      get
      {
        IEnumerable<IMember> members = m_SectionNavigator.Value.Children;
        // A null children collection is treated as empty, so callers can always enumerate the
        // result.
        return (members ?? Enumerable.Empty<IMember>()).Select(CreateDataMemberForMember);
      }
    }

    /// <summary>
    /// Flattens the section by concatenating, in order, each top-level child's own AllMembers
    /// sequence. It is lazy, so the tree is walked again on every enumeration.
    /// </summary>
    public IEnumerable<IFDataMember> AllMembers
    {
      get
      {
        foreach (var tChild in Children)
        {
          foreach (var t2 in tChild.AllMembers)
          {
            yield return t2;
          }
        }
      }
    }

    public IEnumerable<IFDataMember> AllElementaryMembers
    {
      // Keeps only the members for which AreYouNotA reports they are not of the CombinedType
      // context.
      get { return AllMembers.Where(t => t.AreYouNotA(DataMemberContext.CombinedType)); }
    }

    /// <summary>
    /// Returns null for an unknown name, while GetChildByName throws for the same case.
    /// </summary>
    public IFDataMember GetChildByNameOrDefault(string childName)
    {
      var member = m_SectionNavigator.Value.Children[childName];

      if (member == null)
        return null;

      return CreateDataMemberForMember(member);
    }

    /// <summary>
    /// Returns the raw container member without wrapping it through the factory.
    /// </summary>
    public IMember GetChildMemberByName(string childName)
    {
      return m_SectionNavigator.Value.Children[childName];
    }

    public IFDataMember GetChildByName(string childName)
    {
      var fDataMember = GetChildByNameOrDefault(childName);

      if (fDataMember == null)
        throw new InvalidOperationException("No Variable " + childName + " found in block interface - call HasVariable before calling GetVariableByName");

      return fDataMember;
    }

    public IFDataMember GetChildByArrayIndexOrDefault(int[] index)
    {
      return null;
    }

    private readonly WeaklyCachedField<IMemberContainer> m_SectionNavigator;
    private readonly IFomTechnicalCoreObjectsBlFactory m_TechnicalCoreObjectsBlFactory;
    private readonly IMultiLanguageBlockTextResolver m_MultiLanguageBlockTextResolver;
  }
}
