/*
 * Provides the shared base for block interface members: it holds a member's id path, its real
 * parent and the view it belongs to, and derives the children it exposes from the XML part lines
 * returned by GetLineContainer. Children come in two lists, a filtered one built by
 * FilteredMemberListFactory and an unfiltered MemberList. Both are cached through weak references
 * and dropped by InvalidateChildren when the id changes or the view version has moved on. Counting
 * (CalculatedMemberCount, CalculateMemberCount) and enumeration (EnumerateSinglePart) consult the
 * same ViewElements flags, sections and pseudo-struct base lines. Insert, delete and swap first
 * check changeability, then edit storage inside a declaration transaction, raise events and patch
 * the cached real children list.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.BlockExtensions;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.ColumnLayout;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compiler;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Lines;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.WelratorCommons;
using Siemens.Welrator.Lang.BlockInterface.FontInfo;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ILine = Siemens.Welrator.Lang.BlockInterface.ILine;
using ILineCollection = Siemens.Welrator.Lang.BlockInterface.ILineCollection;

#endregion

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{

/// <summary>
/// Equality is by id path plus the identity of the declaration, so two wrapper instances created
/// for the same line of the same declaration compare equal even though they are different objects.
/// </summary>
internal abstract class MemberContainer : IMemberContainerPrivate, IEquatable<MemberContainer>
{
   #region Define

   /// <summary>
   /// Last id of the pseudo-struct line that holds a block's base; base members are wrapped under
   /// this id, and lines with it are skipped when sections are listed.
   /// </summary>
   private const uint PseudoStructId = 49;

   /// <summary>
   /// Created once from an iterator that only does yield break; it never yields anything, so one
   /// instance is handed to every caller that has nothing to enumerate.
   /// </summary>
   private static readonly IEnumerator<IMember> s_EmptyEnumerator = EmptyEnumerator();

   /// <summary>
   /// Raw id path; public reads go through MemberID, which resolves the line container first, while
   /// GetMemberIdRaw skips that step.
   /// </summary>
   private MemberID m_MemberID;
   /// <summary>
   /// Weak caches let the garbage collector reclaim child lists that no caller holds; they are
   /// rebuilt on demand and cleared by InvalidateChildren.
   /// </summary>
   private WeakReference<FilteredMemberList> m_Children;
   private WeakReference<MemberList> m_RealChildren;
   /// <summary>
   /// View version captured at construction or at an id change; CheckVersion compares it with the
   /// view's current version to detect stale cached children.
   /// </summary>
   private ushort m_ViewVersion;

   #endregion

   #region Abstract members

   public abstract MemberProperty ChangeableProperties
   {
      get;
   }

   public abstract ITypeDataPrivate TypeDataPrivate
   {
      get;
   }

   public abstract ISplSwType SplType
   {
      get;
   }

   /// <summary>
   /// HasErrors calls this with performValidation true and treats a null or empty collection as no
   /// errors.
   /// </summary>
   public abstract ICompileMessageCollection GetErrors(MemberProperty property, bool performValidation = false);

   public abstract IPropertyContainer GetPropertyContainer();

   /// <summary>
   /// Name, disposed state, base block, children part and section all come from the returned
   /// container; MemberID also calls it and discards the result before reading the id.
   /// </summary>
   public abstract ILineContainer GetLineContainer();

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public IDeclaration Declaration
   {
      [DebuggerStepThrough]
      get
      {
         // Taken from the view, so all members of one view share the declaration instance that
         // equality compares by reference.
         return MemberViewPrivate.BlockDeclaration;
      }
   }

   #endregion

   #region Construction

   /// <summary>
   /// Root constructor: the instance itself becomes the view, so it must be a MemberView or the
   /// cast throws. It has no RealParent, its id is MemberID.Root and its view version stays at the
   /// default zero.
   /// </summary>
   protected MemberContainer()
   {
      MemberViewPrivate = (MemberView) (object) this;
      m_MemberID = MemberID.Root;
   }

   /// <summary>
   /// Child constructor: inherits the parent's view and records the view version at creation, which
   /// CheckVersion later compares against.
   /// </summary>
   protected MemberContainer(IMemberContainerPrivate parent, MemberID id)
   {
      RealParent = parent;
      MemberViewPrivate = RealParent.MemberViewPrivate;
      m_MemberID = id;
      m_ViewVersion = MemberViewPrivate.GetViewVersion();
   }

   #endregion

   #region Public methods

   /// <summary>
   /// When the current id has indices, only its last component is replaced by the line's last id,
   /// so the index part survives; otherwise the line's whole id is taken. The version is refreshed
   /// and cached child lists are dropped because they were built for the old id.
   /// </summary>
   public void ChangeMemberID(IXmlPartLine line)
   {
      m_MemberID = m_MemberID.HasIndices ? m_MemberID.ReplaceLastID(line.MemberID.LastId) : line.MemberID;
      m_ViewVersion = MemberViewPrivate.GetViewVersion();
      InvalidateChildren();
   }

   /// <summary>
   /// Sets the id directly; like the public overload it refreshes the version and drops the cached
   /// children.
   /// </summary>
   protected void ChangeMemberID(MemberID id)
   {
      m_MemberID = id;
      m_ViewVersion = MemberViewPrivate.GetViewVersion();
      InvalidateChildren();
   }

   /// <summary>
   /// Throws instead of returning false; unlike IsChangeable it does not check the view version
   /// first.
   /// </summary>
   public void CheckReadOnly(MemberProperty property)
   {
      if(!ChangeableProperties.Has(property))
      {
         throw new InvalidOperationException($"Changing the property '{property}' of member '{this}' is not supported (inside {Declaration?.ToString()})");
      }
   }

   /// <summary>
   /// Checks if the defined properties are changeable for this member.
   /// This method should be used before a call to CheckReadOnly() if you don't want to use the try-catch pattern.
   /// </summary>
   /// <param name="properties">one property or a combination of properties at once.</param>
   /// <returns>true if all properties can be changed, false otherwise</returns>
   public bool IsChangeable(MemberProperty properties)
   {
      // A version change since the last check clears both cached child lists before the flags are
      // read.
      if(!CheckVersion())
      {
         InvalidateChildren(true);
      }

      return ChangeableProperties.Has(properties);
   }

   #region Equality Members

   /// <summary>
   /// Two containers are equal when their id paths are equal and they refer to the same declaration
   /// instance.
   /// </summary>
   [DebuggerStepThrough]
   public bool Equals(MemberContainer other)
   {
      if(ReferenceEquals(this, other))
      {
         return true;
      }

      if(other is null)
      {
         return false;
      }

      return Equals(other.m_MemberID, m_MemberID) && ReferenceEquals(other.Declaration, Declaration);
   }

   /// <summary>
   /// A null on the right side is handled here; otherwise the call goes to y.Equals(x), which
   /// returns false for a null x.
   /// </summary>
   [DebuggerStepThrough]
   public static bool operator ==(MemberContainer x, MemberContainer y)
   {
      if(y is null)
      {
         return x is null;
      }

      return y.Equals(x);
   }

   [DebuggerStepThrough]
   public static bool operator !=(MemberContainer x, MemberContainer y)
   {
      return !(x == y);
   }

   public override bool Equals(object obj)
   {
      return Equals(obj as MemberContainer);
   }

   public override int GetHashCode()
   {
      // Combines the same two inputs that Equals compares, so equal containers hash alike;
      // unchecked lets the multiplication wrap on overflow instead of throwing.
      return unchecked((m_MemberID.GetHashCode() * 397) ^ Declaration.GetHashCode());
   }

   #endregion Equality Members

   #endregion

   #region IMemberBase/IMemberContainer

   #region general

   /// <summary>
   /// Set once in a constructor: the instance itself for the root, the parent's view for every
   /// child.
   /// </summary>
   public IMemberViewPrivate MemberViewPrivate
   {
      get;
   }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   IMemberView IMemberBase.MemberView => MemberViewPrivate;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public MemberID MemberID
   {
      [DebuggerStepThrough]
      get
      {
         GetLineContainer(); /* Ensure that we have set the id right */
         return m_MemberID;
      }
   }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public uint Id
   {
      [DebuggerStepThrough]
      get
      {
         // Last component of the id path; it goes through MemberID, so the line container is
         // resolved first.
         return MemberID.LastId;
      }
   }

   /// <summary>
   /// Logical parent in the view. It differs from RealParent only when the real parent is a
   /// non-root section; null, root and non-section parents pass through unchanged.
   /// </summary>
   public IMemberContainerPrivate ParentPrivate
   {
      get
      {
         IMemberContainerPrivate real = RealParent;

         if(real is null ||
            real.MemberID == MemberID.Root ||
            !real.IsSection)
         {
            return real;
         }
         else
         {
            ViewElements elements = MemberViewPrivate.ViewElements;

            // With section members shown, the section stays the parent unless the base is hidden
            // and the section's own parent is the pseudo-struct base line.
            if((elements & ViewElements.ShowSectionMembers) == ViewElements.ShowSectionMembers)
            {
               if ((elements & ViewElements.ShowBase) == ViewElements.ShowBase ||
                   real.RealParent.MemberID.LastId != PseudoStructId)
               {
                  return real;
               }
               else
               {
                  // In that case the parent becomes the section of the same kind under the
                  // first-level member, found by MemberViewUtils.GetSection.
                  Section section = ((IMember) real).Section;
                  IMember curr = ((IMember) real).FirstLevelMember;
                  return MemberViewUtils.GetSection(curr, section, true) as IMemberContainerPrivate;
               }
            }
            else
            {
               // With section members hidden, the section level is skipped by taking the section's
               // own logical parent, which applies these rules again.
               if((elements & ViewElements.ShowBase) == ViewElements.ShowBase)
               {
                  return real.ParentPrivate;
               }
               else
               {
                  if(real.RealParent.MemberID.LastId != PseudoStructId)
                  {
                     return real.ParentPrivate;
                  }
                  else
                  {
                     // A section inside the pseudo-struct base, with the base hidden, is replaced
                     // by the first-level member itself.
                     IMember curr = ((IMember) real).FirstLevelMember;
                     return curr as IMemberContainerPrivate;
                  }
               }
            }
         }
      }
   }

   /// <summary>
   /// Physical parent passed at construction; it is null for the root.
   /// </summary>
   public IMemberContainerPrivate RealParent
   {
      get;
   }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   IMemberContainer IMemberContainer.Parent => ParentPrivate;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public virtual string Name
   {
      [DebuggerStepThrough]
      get
      {
         return GetLineContainer().Name;
      }
      set
      {
         throw new NotSupportedException("must be overriden");
      }
   }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public virtual string TypeName
   {
      [DebuggerStepThrough]
      get
      {
         return TypeDataPrivate.DisplayName;
      }
      set
      {
         throw new NotSupportedException("must be overriden");
      }
   }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   ITypeData IMemberBase.TypeData
   {
      get
      {
         return TypeDataPrivate;
      }
   }

   /// <summary>
   /// Tells you if the line where the member is currently located in, is still alive.
   /// <para></para>
   /// If the parent line was deleted, the member will also not be valid.
   /// </summary>
   public virtual bool IsDisposed
   {
      [DebuggerStepThrough]
      get
      {
         return !GetLineContainer().IsAlive;
      }
   }

   public abstract object GetService(Type service);

   /// <summary>
   /// Wraps the container's base block line as a navigation member under PseudoStructId, or returns
   /// null when there is no base block. Each read creates a new wrapper, so compare results with ==
   /// or Equals, not by reference.
   /// </summary>
   public IMember Base
   {
      get
      {
         XmlPartLine baseBlock = (XmlPartLine) GetLineContainer().BaseBlock;

         if(baseBlock != null)
         {
            return new MemberNav(this, baseBlock, PseudoStructId);
         }

         return null;
      }
   }

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public bool HasErrors
   {
      get
      {
         // Asks for readable, writeable and every pseudo property except ElementName, with
         // validation switched on; a null collection counts as no errors.
         ICompileMessageCollection errors = GetErrors(MemberProperty.Readable | MemberProperty.Writeable |
                                                      (MemberProperty.PseudoProperties & ~MemberProperty.ElementName)
                                                      , true);

         return errors != null && errors.Count != 0;
      }
   }

   #endregion

   #region Childen/Enumeration

   IEnumerator IEnumerable.GetEnumerator()
   {
      return GetEnumerator();
   }

   /// <summary>
   /// Builds a new filtered list on each call instead of using the Children cache, and returns the
   /// shared empty enumerator when either the list or the calculated count is zero.
   /// </summary>
   public IEnumerator<IMember> GetEnumerator()
   {
      FilteredMemberList children = FilteredMemberListFactory.Create(this);

      if(children.Count == 0 || CalculatedMemberCount == 0)
      {
         return s_EmptyEnumerator;
      }
      else
      {
         return children.GetEnumerator();
      }
   }

   /// <summary>
   /// Unfiltered enumeration. In a data view EnumerateArrayElements gets the first chance with
   /// filterMembers false; a null result, which the base class always returns, falls back to
   /// walking the lines in EnumerateSinglePart.
   /// </summary>
   public IEnumerator<IMember> GetEnumeratorForRealMembers()
   {
      if(!HasRealChildren())
      {
         return s_EmptyEnumerator;
      }

      ILineContainer container = GetLineContainer();
      IMemberViewPrivate view = MemberViewPrivate;

      if(view is IMemberDataView)
      {
         IEnumerator<IMember> members = EnumerateArrayElements(container, null, false);

         if(members != null)
         {
            return members;
         }
      }
      return EnumerateSinglePart(container);
   }

   private static IEnumerator<IMember> EmptyEnumerator()
   {
      yield break;
   }

   /// <summary>
   /// Yields the base block line first, if there is one, as a pseudo-struct member. Then, by kind
   /// of children part: for a block part one SectionMember per visible section with DbInOut moved
   /// last; for a DB part at the root of a non-instance DB a single SectionMember for the whole
   /// part; for any other part the inherited section members, then each line except overlays that
   /// may not be shown.
   /// </summary>
   private IEnumerator<IMember> EnumerateSinglePart(ILineContainer container)
   {
      IMemberViewPrivate view = MemberViewPrivate;
      // filterMembers false skips the view-flag test, but the library-block test still runs
      // because GetBaseForEnumerator passes true to it.
      ILine l = GetBaseForEnumerator(container, false);

      if(l != null)
      {
         yield return new MemberNav(this, (XmlPartLine) l, PseudoStructId);
      }

      IXmlStructuralPartBase part = container.ChildrenPart;

      bool isRoot;

      if(part is XmlBlockPart)
      {
         isRoot = ReferenceEquals(this, view);
         XmlPartLine retSec = null;

         foreach(XmlPartLine member in part.LineCollection)
         {
            // Pseudo-struct lines are never yielded as sections; a GRAPH_BASE one whose flags
            // differ gets exactly PseudoStruct and Observable as a side effect of enumerating.
            if(member.Id == PseudoStructId)
            {
               if(member.MemberFlags != (MemberFlags.PseudoStruct | MemberFlags.Observable) &&
                  member.TypeName == "GRAPH_BASE")
               {
                  member.MemberFlags = MemberFlags.PseudoStruct | MemberFlags.Observable;
               }
            }
            else
            {
               // The root view applies CanShowSection without filtering, so Constants are never
               // listed and Static and Return are left out in instance DBs; nested members instead
               // drop what HideSectionInIDB reports.
               if(isRoot && CanShowSection(view, member.Section, false) ||
                  !isRoot && !Utilities.HideSectionInIDB(member.Section))
               {
                  // A DbInOut section is held back and yielded after the loop, so it comes after
                  // all other sections.
                  if (member.Section == Section.DbInOut)
                  {
                     retSec = member;
                  }
                  else
                  {
                     yield return new SectionMember(this, member);
                  }
               }
            }
         }
         if(retSec != null)
         {
               yield return new SectionMember(this, retSec);
         }
      }
      else if(part is XmlDBPart && MemberID == MemberID.Root &&
              view.BlockDeclaration.BlockTypeFamily != BlockTypeFamily.InstanceDataBlock)
      {
         // The whole DB part is wrapped as one section member owned by the view.
         yield return new SectionMember(view, part);
      }
      else if(part != null)
      {
         // Inherited section members come before the member's own lines, each under the id built
         // for its base level.
         Dictionary<ILine, MemberID> allBaseMembers = GetAllBaseMembersOfSectionForEnumerator(container);
         if (allBaseMembers != null)
         {
            foreach (var baseMember in allBaseMembers)
            {
               yield return new MemberNav(this, (XmlPartLine) baseMember.Key, baseMember.Value);
            }
         }

         // isRoot is reused here to mean that overlays must be hidden. With filterMembers false
         // that happens only for section parts below the first level, or for a section part of a
         // multi-instance member that is not the root.
         isRoot = !CanShowOverlayMembers(view, part is IXmlSectionPart, false);

         foreach(XmlPartLine member in part.LineCollection)
         {
            if(!isRoot || !Utilities.IsOverlay(member))
            {
               yield return new MemberNav(this, member);
            }
         }
      }
   }

   /// <summary>
   /// Returns the base block line only if it exists and the part is not a default library block
   /// hidden by the view. With filtering, the view must also allow requiredElements, and the line
   /// must be user visible unless the view does not show filtered members.
   /// </summary>
   private ILine GetBaseForEnumerator(ILineContainer container, bool filterMembers, ViewElements requiredElements = ViewElements.ShowBase)
   {
      ILine baseBlock = container.BaseBlock;

      if(baseBlock is null)
      {
         return null;
      }

      IXmlStructuralPartBase part = container.ChildrenPart;

      if(HideLibBlockMember(MemberViewPrivate, part, true))
      {
         return null;
      }

      if(!filterMembers ||
         (MemberViewPrivate.CanShow(requiredElements) &&
          (baseBlock.IsUserVisible || !MemberViewPrivate.CanShow(ViewElements.ShowFilteredMembers))))
      {
         return baseBlock;
      }

      return null;
   }

   /// <summary>
   /// Collects, for the section this container represents, the lines of the same section at every
   /// base level of the containing part, each mapped to an id placed under the pseudo-struct chain.
   /// Returns null unless the view shows section members and all base members but not the base, the
   /// container is an XmlPartLine whose part has a base member, and that part is not a hidden
   /// library block.
   /// </summary>
   private Dictionary<ILine, MemberID> GetAllBaseMembersOfSectionForEnumerator(ILineContainer container)
   {
      if (!CanShowSectionMembersAndAllBaseMembersButNotTheBase())
      {
         return null;
      }

      if (!(container is XmlPartLine containerXmlPartLine))
      {
         return null;
      }

      IXmlStructuralPartBase part = containerXmlPartLine.ContainingPart;
      IXmlPartLine containingPartBaseMember = part.BaseMember;
      if (containingPartBaseMember is null)
      {
         return null;
      }

      if (HideLibBlockMember(MemberViewPrivate, part, true))
      {
         return null;
      }

      // Base level ids are built from the parent's id, because PseudoStructId steps take the place
      // of the section's own id.
      MemberID parentMemberId = MemberID.GetParent();
      Dictionary<MemberID, IXmlPartLine> baseMembersRecursiveByMemberIdDictionary =
         GetAllBasesRecursively(parentMemberId, part);
      Dictionary<ILine, MemberID> baseMembersForEachSectionXmlLineDictionary = new Dictionary<ILine, MemberID>();

      // to prevent member side-effects, iterate base members dictionary by reverse order
      foreach (var member in baseMembersRecursiveByMemberIdDictionary.Reverse())
      {
         ILineCollection lc = member.Value.Lines;
         foreach (XmlPartLine memberMember in lc)
         {
            // The "section" of an INOUT will contain not only INOUTS, also the other input/output sections
            // due to ssm element dependencies

            if (memberMember.Section == container.Section)
            {
               ILineCollection lc2 = memberMember.Lines;
               foreach (ILine memberMemberMember in lc2)
               {
                  // Each line keeps its last id under the base level's id; Dictionary.Add throws
                  // if the same line is added twice.
                  var newMemberID = new MemberID(member.Key, memberMemberMember.MemberID.LastId);
                  baseMembersForEachSectionXmlLineDictionary.Add(memberMemberMember, newMemberID);
               }

               // Only the first line of each base level whose section matches is expanded.
               break;
            }
         }
      }

      return baseMembersForEachSectionXmlLineDictionary;
   }

   private bool CanShowSectionMembersAndAllBaseMembersButNotTheBase()
   {
      /*
         Show section members and the base members of the block (not the base of the base).
         If not shown, the changes to the INOUT section parameters are not visible anymore in the compare dialog.
       */
      return MemberViewPrivate.CanShow(ViewElements.ShowSectionMembers) &&
             MemberViewPrivate.CanShow(ViewElements.ShowAllBaseMembers) &&
             !MemberViewPrivate.CanShow(ViewElements.ShowBase);
   }

   /// <summary>
   /// Walks the chain of base members from part, appending one PseudoStructId step per level. For
   /// parent P and two base levels the keys are (P, PseudoStructId) and ((P, PseudoStructId),
   /// PseudoStructId), mapped to the first and second base member. A null part or one without a
   /// base yields an empty dictionary.
   /// </summary>
   private static Dictionary<MemberID, IXmlPartLine> GetAllBasesRecursively(
      MemberID parentMemberId,
      IXmlStructuralPartBase part)
   {
      var ret = new Dictionary<MemberID, IXmlPartLine>();
      MemberID currentMemberId = parentMemberId;

      while (part?.BaseMember != null)
      {
         currentMemberId =
            new MemberID(currentMemberId, PseudoStructId);
         ret.Add(currentMemberId, part.BaseMember);
         part = part.BaseMember.ChildrenPart;
      }

      return ret;
   }

   /// <summary>
   /// The base returns null, which tells GetEnumeratorForRealMembers to fall back to walking the
   /// lines.
   /// </summary>
   protected virtual IEnumerator<IMember> EnumerateArrayElements(ILineContainer container, ITypeDataPrivate td,
                                                                 bool filterMembers)
   {
      return null;
   }

   // 0 means indexed access is not possible, -1 cannot be fast calculated
   public virtual int CalculatedMemberCount
   {
      get
      {
         IMemberViewPrivate view = MemberViewPrivate;

         // Order of checks: editor filters first, then for non-root members the input-section
         // rule, then arrays and strings in a data view, which are counted from the type, and
         // finally the line-based count.
         if(HideChildrenWithEditorFilter() || HideReferenceChildrenWithEditorFilter())
         {
            return 0;
         }

         if(!ReferenceEquals(this, view))
         {
            if(!ShowChildrenInIOSection(true))
            {
               return 0;
            }

            if(view is MemberDataView)
            {
               ITypeDataPrivate td = TypeDataPrivate;

               if(td.IsArray)
               {
                  // An element count that does not fit into int is reported as 0, the same value
                  // that means no indexed access.
                  uint count = TypeDataUtilities.ElementCount(td.ArrayDimensions);
                  return count > int.MaxValue ? 0 : (int) count;
               }

               if(td.IsAnyString)
               {
                  if(!view.CanShow(ViewElements.ByteWiseStringAccess))
                  {
                     return 0;
                  }

                  // Byte-wise access exposes one child more than the maximum length, so a maximum
                  // length of 10 gives 11.
                  return td.MaxStringLength + 1;
               }
            }
         }

         return CalculateMemberCount(true);
      }
   }

   /// <summary>
   /// Unfiltered counterpart of CalculatedMemberCount: arrays need a non-zero count that fits into
   /// int, strings in a data view always have children whatever ByteWiseStringAccess says, and
   /// everything else is left to HasMemberRealChildren.
   /// </summary>
   public virtual bool HasRealChildren()
   {
      IMemberViewPrivate view = MemberViewPrivate;

      if(!ReferenceEquals(this, view))
      {
         if(!ShowChildrenInIOSection(false))
         {
            return false;
         }

         if(view is MemberDataView)
         {
            ITypeDataPrivate td = TypeDataPrivate;

            if(td.IsArray)
            {
               uint count = TypeDataUtilities.ElementCount(td.ArrayDimensions);
               return count <= int.MaxValue && count > 0;
            }

            if(td.IsAnyString)
            {
               return true;
            }
         }
      }

      return HasMemberRealChildren();
   }

   /// <summary>
   /// Reference-typed members show no children while the view applies the editor filter.
   /// </summary>
   private bool HideReferenceChildrenWithEditorFilter()
   {
      return MemberViewPrivate.CanShow(ViewElements.ShowFilteredMembers) && TypeDataPrivate.IsReference;
   }

   /// <summary>
   /// Allows children in the structural view during classic migration or show-all-in-out mode, for
   /// sections, when the parent is not multi-instance and is either a non-section or a top-level
   /// section, and outside Input. Inside Input, failsafe blocks allow them only when unfiltered or
   /// when the view does not show filtered members; other blocks only for classic regenerate.
   /// </summary>
   private bool ShowChildrenInIOSection(bool filterMembers)
   {
      ILineContainer container;

      if(MemberViewPrivate is MemberStructuralView)
      {
         if(BlockInterfaceContext.IsClassicMigrationActive ||
            BlockInterfaceContext.IsShowAllInOutStructuresActive)
         {
            return true;
         }
      }

      if(IsSection)
      {
         return true;
      }

      IMemberContainerPrivate parent = ParentPrivate;

      if(!parent.IsSection || parent.MemberID.Depth <= 1)
      {
         if(!parent.TypeDataPrivate.IsMultiInstance)
         {
            return true;
         }
      }

      if((container = GetLineContainer()).Section != Section.Input)
      {
         return true;
      }

      if(Declaration.IsFailsafe)
      {
         return !filterMembers || !MemberViewPrivate.CanShow(ViewElements.ShowFilteredMembers);
      }

      return Declaration.IsClassicRegenerate();
   }

   /// <summary>
   /// Line-based count of visible children: 0 for a dead container, a missing part or a hidden
   /// case; -1 when the count is not cheap to compute; otherwise the number. For a block part it
   /// counts sections, plus one for a shown base. A DB part at the root of a non-instance DB counts
   /// as one. A block part with a single line, with section members not shown, is counted through
   /// that line's children.
   /// </summary>
   protected int CalculateMemberCount(bool filterMembers)
   {
      /* Parent/Base is extra*/
      ILineContainer container = GetLineContainer();

      if(!container.IsAlive)
      {
         return 0;
      }

      IXmlStructuralPartBase part = container.ChildrenPart;

      if(part is null)
      {
         return 0;
      }

      if(part is XmlPartRoot)
      {
         IMemberViewPrivate view = MemberViewPrivate;
         bool isRoot = ReferenceEquals(this, view);

         if(!isRoot && !(part is XmlDBPart) && !CanShowChildrenOfExternalTypes(filterMembers, view, container))
         {
            return 0;
         }

         if(!isRoot || (filterMembers && !view.CanShow(ViewElements.ShowFilteredMembers)))
         {
            if(HideLibBlockMember(view, part, filterMembers))
            {
               return 0;
            }
         }

         if(part is XmlBlockPart)
         {
            ILine l = GetBaseForEnumerator(container, filterMembers);
            if (l != null && MemberID == MemberID.BaseMember)
            {
               if (MemberID.Depth == 1 && view.CanShow(ViewElements.ShowBase) &&
                   !view.CanShow(ViewElements.ShowAllBaseMembers))
               {
                  return 0;
               }
            }

            int count = part.TotalMemberCount;

            if(!filterMembers || view.CanShow(ViewElements.ShowSectionMembers))
            {
               if(count == 1 && view.BlockDeclaration.IsDB)
               {
                  // Return PseudoStruct
                  return 1;
               }

               // Without section-view-for-struct, each section is counted that the view shows and
               // that, below the root, HideSectionInIDB does not hide.
               if(!filterMembers || !view.CanShow(ViewElements.SectionViewForStruct))
               {
                  count = 0;
                  foreach(ILine l2 in part.LineCollection)
                  {
                     if(CanShowSection(view, l2.Section, filterMembers) &&
                        (isRoot || !Utilities.HideSectionInIDB(l2.Section)))
                     {
                        count++;
                     }
                  }
               }
               else
               {
                  // Instance DBs and nested members use a fixed section count instead of the line
                  // count.
                  if((view.IsInstanceDB || !isRoot))
                  {
                     count = view.BlockDeclaration.IsClassBlock ? 1 : 4; /*inout,static,retval = +3 and +1 for PseudoStruct*/
                  }
                  else
                  {
                     // decrement when member is PseudoStruct without overlay member
                     if(part.LineCollection[count - 1].Id == PseudoStructId)
                     {
                        count--;
                     }
                  }
               }

               // The shown base is one extra child on top of the sections, so three shown sections
               // plus a base give 4.
               if(l != null)
               {
                  count++;
               }

               return count;
            }

            /*Root always == 1 if no child, others with filter throw no exception*/
            if(count != 1)
            {
               // More than one line, with section members not shown, cannot be counted cheaply.
               return -1;
            }

            // A single line is transparent: counting continues with its children part below.
            part = part.LineCollection[0].ChildrenPart;
         }
         else if(part is XmlDBPart)
         {
            if(!filterMembers || view.CanShow(ViewElements.ShowSectionMembers))
            {
               if(MemberID == MemberID.Root &&
                  view.BlockDeclaration.BlockTypeFamily != BlockTypeFamily.InstanceDataBlock)
               {
                  return 1;
               }
            }
         }
      }

      // A struct whose children are suppressed counts as 0; otherwise the per-part rule counts its
      // lines.
      if(part.Kind == InterfacePartKind.STRUCT && !CanShowStructChildren(container, filterMembers))
      {
         return 0;
      }

      return CalculateSinglePartMemberCount(part, filterMembers);
   }

   /// <summary>
   /// With filtering, the view must allow SeparateViewForExternalStructs. In addition, nested Input
   /// members outside a root context (unless classic regenerate or show-all-in-out mode is active)
   /// and struct-typed Return members show no children.
   /// </summary>
   private bool CanShowChildrenOfExternalTypes(bool filterMembers, IMemberViewPrivate view, ILineContainer container)
   {
      if(filterMembers && !view.CanShow(ViewElements.SeparateViewForExternalStructs))
      {
         return false;
      }

      switch(container.Section)
      {
         case Section.Input when !(Declaration.IsClassicRegenerate()
                                   || BlockInterfaceContext.IsShowAllInOutStructuresActive) && MemberID.Depth > 1 &&
                                 !((XmlPartLine) container).Context.IsRootContext:
         case Section.Return when container.TypeData.IsType(TypeClass.Struct):
            return false;
      }

      return true;
   }

   /// <summary>
   /// Struct children are shown for classic regenerate, in the structural view in migration or
   /// show-all mode, at depth one or less, and outside Input. Inside Input, failsafe blocks follow
   /// the filter rule and other blocks need a root context.
   /// </summary>
   private bool CanShowStructChildren(ILineContainer container, bool filterMember)
   {
      if(Declaration.IsClassicRegenerate())
      {
         return true;
      }

      if(MemberViewPrivate is MemberStructuralView)
      {
         if(BlockInterfaceContext.IsClassicMigrationActive ||
            BlockInterfaceContext.IsShowAllInOutStructuresActive)
         {
            return true;
         }
      }

      if(MemberID.Depth <= 1)
      {
         return true;
      }

      if(container.Section != Section.Input)
      {
         return true;
      }

      if(Declaration.IsFailsafe)
      {
         return !filterMember || !MemberViewPrivate.CanShow(ViewElements.ShowFilteredMembers);
      }

      XmlPartLine l = (XmlPartLine) container;
      return l.Context.IsRootContext;
   }

   /// <summary>
   /// Unfiltered, yes-or-no mirror of CalculateMemberCount. It repeats the external-type section
   /// rules inline, without the SeparateViewForExternalStructs flag, then applies the same struct
   /// rule with filtering off.
   /// </summary>
   protected bool HasMemberRealChildren()
   {
      ILineContainer container = GetLineContainer();

      if(!container.IsAlive)
      {
         return false;
      }

      IXmlStructuralPartBase part = container.ChildrenPart;

      if(part is null)
      {
         return false;
      }

      if(part is XmlPartRoot)
      {
         IMemberViewPrivate view = MemberViewPrivate;
         bool isRoot = ReferenceEquals(this, view);

         if(!isRoot && !(part is XmlDBPart))
         {
            switch(container.Section)
            {
               case Section.Input when !(Declaration.IsClassicRegenerate()
                                         || BlockInterfaceContext.IsShowAllInOutStructuresActive) &&
                                       MemberID.Depth > 1 &&
                                       !((XmlPartLine) container).Context.IsRootContext:
               case Section.Return when container.TypeData.IsType(TypeClass.Struct):
                  return false;
            }
         }

         if(!isRoot && HideLibBlockMember(view, part, false))
         {
            return false;
         }
      }

      return part.Kind != InterfacePartKind.STRUCT || CanShowStructChildren(container, false);
   }

   /// <summary>
   /// Starts from TotalMemberCount and removes hidden lines. The total is returned when nothing
   /// needs removing; -1 when both user-hidden and overlay lines would need removing; otherwise one
   /// kind is subtracted. Example: 10 lines, 2 user-hidden, no overlays, filtered, user-hidden not
   /// visible gives 8. A result of 0 is turned into -1, so this method does not return 0.
   /// </summary>
   private int CalculateSinglePartMemberCount(IXmlStructuralPartBase part, bool filterMembers)
   {
      IMemberViewPrivate view = MemberViewPrivate;
      int count = part.TotalMemberCount;

      if(part.UserHiddenCount == 0 || !filterMembers || view.CanShow(ViewElements.UserHiddenVisible))
      {
         if(part.AtMemberCount == 0 ||
            CanShowOverlayMembers(view, part is IXmlSectionPart, filterMembers))
         {
            return count == 0 ? -1 : count;
         }
      }

      if(part.UserHiddenCount != 0 && part.AtMemberCount != 0)
      {
         return -1;
      }

      count += -part.UserHiddenCount - part.AtMemberCount;
      return count == 0 ? -1 : count;
   }

   /// <summary>
   /// True only when filtering and the part's library flags mark a default library block, unless
   /// the view shows user-hidden members or block interface validation is globally disabled. part
   /// must be an IXmlPartRoot, or the cast throws.
   /// </summary>
   private static bool HideLibBlockMember(IMemberViewPrivate view, IXmlStructuralPartBase part,
                                          bool filterMembers)
   {
      if(!filterMembers)
      {
         return false;
      }

      bool show = view.CanShow(ViewElements.UserHiddenVisible) ||
                  GlobalContext.DisableBlockInterfaceContextValidation ||
                  !((IXmlPartRoot) part).LibraryData.Flags.Has(InterfaceLibraryFlag.DefaultLibraryBlock);
      return !show;
   }

   /// <summary>
   /// Non-section parts always show overlays. Section parts show them only when unfiltered or when
   /// the view shows real members, and only at depth one or less for the root or a member that is
   /// not multi-instance.
   /// </summary>
   private bool CanShowOverlayMembers(IMemberViewPrivate view, bool isSection, bool filterMembers)
   {
      return (!isSection) ||
             ((!filterMembers || view.CanShow(ViewElements.ShowRealMembers)) &&
              (MemberID.Depth <= 1 &&
               (MemberID == MemberID.Root || !TypeDataPrivate.IsMultiInstance)));
   }

   /// <summary>
   /// Maps a section to its view flag: VarTemp to ShowTemp, Static to ShowStatic, Return to
   /// ShowReturn, and everything else to ShowLocal. Constants are never shown, and Static and
   /// Return never in instance DBs, even unfiltered; other sections are shown whenever
   /// filterMembers is false.
   /// </summary>
   protected static bool CanShowSection(IMemberViewPrivate view, Section section, bool filterMembers)
   {
      ViewElements part = ViewElements.ShowLocal;

      switch(section)
      {
         case Section.VarTemp:
            part = ViewElements.ShowTemp;
            break;
         case Section.Constants:
            return false;
         case Section.Static:
            if(view.IsInstanceDB)
            {
               return false;
            }

            part = ViewElements.ShowStatic;
            break;
         case Section.Return:
            if(view.IsInstanceDB)
            {
               return false;
            }

            part = ViewElements.ShowReturn;
            break;
      }

      return (!filterMembers || view.CanShow(part));
   }

   #endregion

   #region Members

   /// <summary>
   /// Returns the cached filtered list while it is alive. Otherwise it returns null when the
   /// calculated count is 0, or builds a new list and caches it weakly; a count of -1 still builds
   /// the list.
   /// </summary>
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public IMemberList Children
   {
      get
      {
         if(m_Children != null && m_Children.TryGetTarget(out FilteredMemberList list))
         {
            return list;
         }

         int count = CalculatedMemberCount;

         if(count == 0)
         {
            return null;
         }

         // Children have to be build...
         FilteredMemberList childs = FilteredMemberListFactory.Create(this);

         // Store for easier access
         m_Children = new WeakReference<FilteredMemberList>(childs);

         return childs;
      }
   }

   /// <summary>
   /// Same caching pattern as Children, using HasRealChildren as the gate and an unfiltered
   /// MemberList.
   /// </summary>
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public IMemberList RealChildren
   {
      get
      {
         if(m_RealChildren != null && m_RealChildren.TryGetTarget(out MemberList list))
         {
            return list;
         }

         if(!HasRealChildren())
         {
            return null;
         }

         MemberList childs = new MemberList(this);

         m_RealChildren = new WeakReference<MemberList>(childs);

         return childs;
      }
   }

   /// <summary>
   /// Returns the number of children members of this member, taking all announced filters into account 
   /// We do not use Count because of allocation problems (>= 100 bytes)
   /// </summary>
   public int ChildrenCount
   {
      // Uses a live cached list first, then 0 for a disposed member, then the calculated count;
      // only a count of -1 builds the list through Children.
      get
      {
         if(m_Children != null && m_Children.TryGetTarget(out FilteredMemberList list))
         {
            return list.Count;
         }

         if(IsDisposed)
         {
            return 0;
         }

         int c = CalculatedMemberCount;
         return c < 0 ? Children.Count : c;
      }
   }

   /// <summary>
   /// Drops the cached lists. The base class does not use invalidateLine, and resetRealChildren
   /// false keeps the unfiltered list.
   /// </summary>
   protected virtual void InvalidateChildren(bool invalidateLine = false, bool resetRealChildren = true)
   {
      m_Children = null;

      if(resetRealChildren)
      {
         m_RealChildren = null;
      }
   }

   #endregion

   #region Various Public Members

   /// <summary>
   /// A true value here changes ParentPrivate, section enumeration and the input-section rule in
   /// ShowChildrenInIOSection.
   /// </summary>
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public virtual bool IsSection
   {
      get
      {
         return false;
      }
   }

   public override string ToString()
   {
      return Name + " {" + MemberID + "}";
   }

   #endregion

   #endregion

   #region Protected helper methods

   // true if valid, false otherwise
   protected bool CheckVersion()
   {
      // Also stores the new version, so a second call right after a mismatch returns true; the
      // caller has to act on the first false.
      ushort tmp = MemberViewPrivate.GetViewVersion();
      if(m_ViewVersion == tmp)
      {
         return true;
      }

      m_ViewVersion = tmp;
      return false;
   }

   internal virtual bool HideChildrenWithEditorFilter()
   {
      return false;
   }

   /// <summary>
   /// Reads the id without the GetLineContainer call that MemberID makes.
   /// </summary>
   protected MemberID GetMemberIdRaw()
   {
      return m_MemberID;
   }

   #endregion

   #region Insert/Delete/Swap

   /// <exception cref="T:System.ArgumentOutOfRangeException">
   /// <paramref name="index"/> is not a valid index in
   /// the <see cref="T:System.Collections.Generic.IList`1"/>.
   /// </exception>
   public Member InsertMember(int index, CreationParameters cps, Action<IMember, int> onInserted)
   {
      // Steps: reject null parameters and read-only children, let a creation interceptor extension
      // insert instead, pick the container and the line position, then in one transaction add and
      // init the line, update timestamps, raise the added event, patch the cached real list and
      // call onInserted, and finally set value, comment and creation error. An index of -1
      // appends.
      if(cps is null)
      {
         throw new ArgumentNullException(nameof(cps));
      }

      CheckChildrenReadOnly();
      if(cps.VerifyWithExtensions)
      {
         // An extension that succeeds has already inserted the member and corrected index, so the
         // normal path is skipped.
         if(InsertByExtension(cps, ref index, out Member newMember))
         {
            return newMember;
         }
      }

      IDeclaration decl = Declaration;
      ILineContainer container = GetInsertContainer(decl, cps);
      IXmlStructuralPartBase part = container.ChildrenPart;

      int realIndex = GetInsertPos(part, ref index);

      using(decl.Transaction())
      {
         // Adding to an empty struct or datatype part clears the container's Changeable error
         // unless it is one of the listed type or limit messages, which are kept; an empty root
         // part also resets TypeAccessible.
         if(part.TotalMemberCount == 0)
         {
            if(part is XmlStructurePart || part is XmlDatatypePart)
            {
               switch(decl.GetError(container.MemberID, MemberProperty.Changeable)?.FeedbackMessageId)
               {
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgNoOfStructsExceedsLimit):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgTypeDimensionLowerBoundTooLow):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgTypeDimensionConstInvalidType):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgTypeDimensionUpperBoundTooHigh):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgTypeDimensionUpperBoundLower):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgTypeDimensionInvalidConstant):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgTypeDimensionConstNotFound):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgSizeOfTypeTooLarge):
                  case nameof(Siemens.Welrator.Lang.BlockInterface.MessageTextKeys.MsgTooManyArrayElements):
                     break;
                  default:
                     decl.SetError(container.MemberID, MemberProperty.Changeable, null);
                     break;
               }

               if(part.IsRootPart)
               {
                  decl.Reset(InterfaceState.TypeAccessible);
               }
            }
         }

         // realIndex addresses the underlying line collection, while index stays the position in
         // the visible list passed to the event and to onInserted.
         IXmlPartLine line = part.AddNewMember(realIndex, cps);

         Member newMember = new MemberNav(this, line);

         line.Init(cps, container, newMember);
         ((IDeclarationBuilder) decl).UpdateTimeStamps(DeclarationChanges.Structural, line.Section, line);
         if(decl.BlockTypeFamily == BlockTypeFamily.Function)
         {
            newMember.RenameRetValMember(cps.Name, true);
         }

         // New member is visible -> Raise Event
         line.RaiseAddedEvent(newMember, EventCause.User, index, cps.Tag);

         // available member collection must be changed in any case
         ((IList<IMember>) RealChildren)?.Insert(realIndex, newMember);
         onInserted(newMember, index);

         MemberViewPrivate.GetViewVersion();
         // Value and comment are written after the added event and only where the new member
         // allows changing them.
         SetValueAndComment(newMember, cps, part.StorageManager);
         SetCreationError(newMember, cps);
         return newMember;
      }
   }

   private ILineContainer GetInsertContainer(IDeclaration decl, CreationParameters cps)
   {
      // With no line container the declaration is the target. Inserting into a declaration whose
      // root part is neither a datatype nor a DB part goes to the first line for shared DBs and to
      // the Static section otherwise; CreationParamEx keeps the declaration.
      ILineContainer _container = GetLineContainer() ?? decl;
      ILineContainer container = _container;

      if(container == decl && !(cps is CreationParamEx))
      {
         IXmlPartRoot part = decl.RootPart;

         if(!(part is XmlDatatypePart || part is XmlDBPart))
         {
            container = decl.IsSharedDB
                           ? decl.Lines[0]
                           : Utilities.GetSection(decl, Section.Static);
         }
      }

      return container;
   }

   private int GetInsertPos(IXmlStructuralPartBase xmlPart, ref int index)
   {
      // Turns a visible index into a line index. -1 appends and also sets index to the line count.
      // Indices outside 0 to the count throw. With invisible user-hidden lines, an inner index
      // goes right after the line of the visible child before it: lines A, hidden H, B with
      // visible A, B make index 1 become line index 1, just after A.
      int realIndex = index;
      int count = xmlPart.LineCollection.Count;

      if(index == -1)
      {
         realIndex = index = count;
      }
      else
      {
         if(index > count || index < 0)
         {
            throw new ArgumentOutOfRangeException(nameof(index));
         }

         if(index != count && index != 0 && xmlPart.UserHiddenCount != 0 &&
            !MemberViewPrivate.CanShow(ViewElements.UserHiddenVisible))
         {
            IXmlPartLine l = Utilities.GetLine(((IList<IMember>) Children)[index - 1]);
            realIndex = xmlPart.LineCollection.IndexOf(l) + 1;
         }
      }

      return realIndex;
   }

   private void SetCreationError(Member newMember, CreationParameters cps)
   {
      // A named member gets the creation error under Readable, an unnamed one under Changeable.
      if(cps.CreationError != null)
      {
         MemberProperty property = cps.Name != null ? MemberProperty.Readable : MemberProperty.Changeable;
         Declaration.SetError(newMember.MemberID, property, cps.CreationError);
      }
   }

   private static void SetValueAndComment(Member newMember, CreationParameters cps,
                                          IStorageManager storageManager)
   {
      // Value events are switched off while the value is written and back on afterwards. A comment
      // object is applied first, then comment text with invalid characters removed, with invariant
      // culture for textual views and no culture otherwise.
      if(!string.IsNullOrEmpty(cps.Value) && newMember.IsChangeable(MemberProperty.Value))
      {
         IValuePartManager valueStorage = storageManager.ValuePartManager;
         valueStorage.EventsEnabled = false;
         valueStorage.SetValue(newMember, cps.Value);
         valueStorage.EventsEnabled = true;
      }

      if(cps.Comment != null && newMember.IsChangeable(MemberProperty.Comment))
      {
         storageManager.CommentPartManager.SetComment(newMember, cps.Comment);
      }

      if(!string.IsNullOrEmpty(cps.CommentText) && newMember.IsChangeable(MemberProperty.Comment))
      {
         if(storageManager.Declaration.BlockLogicObject.IsTextualView())
         {
            string unifiedCommentText = cps.CommentText.RemoveInvalidCharacters(true);
            storageManager.CommentPartManager.SetComment(newMember, unifiedCommentText,
                                                         System.Globalization.CultureInfo.InvariantCulture, true);
         }
         else
         {
            storageManager.CommentPartManager.SetComment(newMember, cps.CommentText.RemoveInvalidCharacters(true), null,
                                                         true);
         }
      }
   }

   private bool InsertByExtension(CreationParameters cps, ref int index, out Member newMember)
   {
      // VerifyWithExtensions is off only during the interceptor call, and the type name is
      // standardized first. Success returns true with newMember and index taken from the created
      // member, which may be null. Failure stores the extension's message as the creation error
      // and returns false, so the normal insert runs and attaches it; no client info or any other
      // status also returns false.
      cps.VerifyWithExtensions = false;
      cps.Type = Utilities.StandardizeSpecialTypeNames(cps.Type);

      IExtensionManager manager = Declaration.GetExtensionManager();
      ClientInfo clientInfo = manager.ExecuteUIMemberCreationInterceptorExtension(this, index, cps);
      cps.VerifyWithExtensions = true;
      newMember = default;

      if(clientInfo is null)
      {
         return false;
      }
      else
      {
         switch(clientInfo.Status)
         {
            case ExtensionReturnCode.Success:
               newMember = clientInfo.Parameter[0] as Member;
               if(newMember != default)
               {
                  // A member created under a different parent is rejected.
                  if(newMember.ParentPrivate.MemberID != MemberID)
                  {
                     throw new BlockInterfaceException(
                        $"{newMember?.ToString()}: was added below another parent. This is not supported!");
                  }

                  index = ((IList<IMember>) newMember.ParentPrivate.Children).IndexOf(newMember);
               }

               return true;
            case ExtensionReturnCode.Failed:
               cps.CreationError = new CompilerMessage(clientInfo);
               break;
         }

         return false;
      }
   }

   /// <exception cref="T:System.ArgumentException">
   /// <paramref name="memberToDelete"/> was not found.
   /// </exception>
   public bool DeleteMember(Member memberToDelete)
   {
      // Returns true or throws. In a section, overlay lines that directly follow the deleted line
      // and point to it are deleted first, in a transaction opened only if there are any. Then the
      // member leaves the cached real list, its line leaves storage, the transaction ends and the
      // return value member is renamed using the old name.
      if(memberToDelete == default)
      {
         throw new ArgumentNullException(nameof(memberToDelete));
      }

      ILineContainer container = GetLineContainer();

      CheckChildrenReadOnly();

      if(!memberToDelete.IsDeletable)
      {
         throw new InvalidOperationException("The member " + memberToDelete.Name+ " cannot be deleted.");
      }

      IXmlPartLine line = memberToDelete.GetLine();

      IDisposable transaction = null;

      if(container.IsSection && !Utilities.IsOverlay(line))
      {
         // Handle overlays
         uint targetId = line.Id;
         XmlPartLine next = (XmlPartLine) line.Next;

         // The walk stops at the first following line whose OverlayMemberID differs from the
         // deleted line's id.
         while(next != null && next.OverlayMemberID == targetId)
         {
            if(transaction == null)
            {
               transaction = Declaration.Transaction();
            }

            XmlPartLine curr = next;
            // next is read before curr is removed from storage.
            next = (XmlPartLine) next.Next;
            curr.DeleteFromStorage(new MemberNav(this, curr));
         }
      }

      ((IList<IMember>) RealChildren)?.Remove(memberToDelete);

      // The name is captured before deletion for the rename below.
      string oldName = line.Name;

      line.DeleteFromStorage(memberToDelete);

      // Cleanup if we created some transactions because of overlay deletion
      transaction?.Dispose();

      // Name may have changed -> rename retval
      memberToDelete.RenameRetValMember(oldName, false);

      return true;
   }

   /// <exception cref="T:System.InvalidOperationException">
   /// Swap is currently only supported for non-DBs
   /// </exception>
   public bool SwapMember(IMember firstMember, IMember secondMember)
   {
      IDeclaration decl = Declaration;

      // DBs are rejected before the null checks. Only lines from the same containing part can be
      // swapped, otherwise false is returned; inside a transaction both lines raise a changed
      // event with no property and the interface is flagged for update.
      if(decl.IsDB)
      {
         throw new InvalidOperationException("Swap is currently only supported for non-DBs.");
      }

      if(firstMember == null)
      {
         throw new ArgumentNullException(nameof(firstMember));
      }

      if(secondMember == null)
      {
         throw new ArgumentNullException(nameof(secondMember));
      }

      CheckReadOnly(MemberProperty.InvalidateContent);

      IXmlPartLine firstMemberLine = ((Member) firstMember).GetLine();
      IXmlPartLine secondMemberLine = ((Member) secondMember).GetLine();

      if(firstMemberLine.ContainingPart != secondMemberLine.ContainingPart)
      {
         return false;
      }

      using(decl.Transaction(MemberProperty.InvalidateContent, firstMemberLine.Section))
      {
         firstMemberLine.ContainingPart.SwapMembers(firstMemberLine, secondMemberLine);
         firstMemberLine.RaiseChangedEvent(MemberProperty.None);
         secondMemberLine.RaiseChangedEvent(MemberProperty.None);
         decl.StorageManager.NotifyUpdateInterface = true;
      }

      return true;
   }

   private void CheckChildrenReadOnly()
   {
      // Changing the child list needs the InvalidateContent property; the version check in
      // IsChangeable also clears stale caches first.
      if(!IsChangeable(MemberProperty.InvalidateContent))
      {
         throw new InvalidOperationException(
            $"The children list of {this} is readonly and cannot be modified (inside {Declaration?.ToString()}).");
      }
   }

   #endregion
}

}
