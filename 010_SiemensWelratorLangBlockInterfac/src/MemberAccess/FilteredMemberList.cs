/*
 * Presents the children of a member container as a filtered, cached list whose contents follow the
 * settings of the container's member view. GetData builds the list lazily and builds it again
 * whenever the view's version number differs from the one recorded at the last build. The build
 * walks the real children recursively: sections and base members whose own entry is hidden are
 * replaced by their children, and ordinary members are kept only if their section, visibility and
 * overlay state pass the settings. Edits such as Insert and Remove are carried out by the parent
 * container, which then patches the cached list in place. Name lookups mostly resolve through the
 * container's line storage rather than through the cached list.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
using Siemens.Welrator.Lang.BlockInterface.Core.Data;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Converter;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Core.Meta;
using Siemens.Welrator.PlcLanguages.Utilities.Iecpl;
using Siemens.Welrator.Lang.BlockInterface.Exceptions;
using Siemens.Welrator.PlcLanguages.Utilities.ErrorMessages;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Internal.MemberAccess;
using Siemens.Welrator.Lang.Documents.Symbols.Internal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System.Collections.Generic;
using System;


  internal class FilteredMemberList : IMemberList, IList<IMember>
  {

    /// <summary>
    /// Container whose children are listed; every edit and most lookups are delegated to it.
    /// </summary>
    private readonly IMemberContainerPrivate m_ViewParent;
    /// <summary>
    /// Member view taken from the parent at construction; its version number decides when the
    /// cached list is stale.
    /// </summary>
    private readonly IMemberViewPrivate m_View;
    /// <summary>
    /// Cached filtered list; null means it is built on the next GetData call.
    /// </summary>
    private PEList<IMember> m_Data;
    /// <summary>
    /// View version at the time m_Data was last built or patched by Insert; GetData compares it
    /// with the current version.
    /// </summary>
    private UInt16 m_ViewVersion;
    private readonly bool m_SkipSectionCheck;
    /// <summary>
    /// Every filter decision in this class reads from these settings, which are derived from the
    /// member view.
    /// </summary>
    protected ViewSettings FilteredViewSettings { get; private set; }
    /// <summary>
    /// True for a single string container but not for an array of strings; only then can GetData
    /// put the extra leading null entry into the list.
    /// </summary>
    private bool ContainsCharOfString
    {
      get
      {
        var typeData = m_ViewParent.TypeDataPrivate;
        return typeData.IsAnyString && !typeData.IsArray;
      }
    }

    public FilteredMemberList( IMemberContainerPrivate parent )
    {
      if( parent == null ) throw new ArgumentNullException( "parent" );

      m_ViewParent = parent;
      m_View = m_ViewParent.MemberViewPrivate;
      this.FilteredViewSettings = new ViewSettings( m_View );
      var tdecl = m_ViewParent.Declaration;
      var tblType = tdecl.BlockType;
      // Computed once here: for shared DBs and for block classes DB and FB_WIRELESS, members of
      // every section pass, whatever the section settings say.
      m_SkipSectionCheck = tdecl.IsSharedDB || tblType == BlockClass.DB || tblType == BlockClass.FB_WIRELESS;
    }

    protected virtual PEList<IMember> InitializeData()
    {
      // Rebuilding reuses the capacity of the previous cache, so a refreshed large list does not
      // have to grow again; a first build starts at 8.
      PEList<IMember> m_data = new PEList<IMember>( ( null != m_Data ? m_Data.Capacity : 8 ) );
      return m_data;
    }

    /// <summary>
    /// Called once after all children have been added; empty here so that subclasses can append
    /// extra entries.
    /// </summary>
    protected virtual void AddSectionChildrenData( PEList<IMember> data )
    {
    }

    /// <summary>
    /// Final step for each ordinary member that passed CanShowMember; this version ignores the
    /// section, while overrides receive it.
    /// </summary>
    protected virtual void AddMemberToData( PEList<IMember> data, IMember member, Section memberSection )
    {
      data.Add( member );
    }

    /// <summary>
    /// If m_Data is null, data will be initialized (form member container or read only for editor data) with member objects.
    /// If data is initialize the version of the this object and the member container is compared. If they are not the same
    /// member objects are added or removed to ensure that both are synchron.
    /// </summary>
    private PEList<IMember> GetData()
    {
      // The cache is used only if it exists and its recorded version still equals the view's
      // current version; otherwise the whole list is rebuilt.
      if ( m_Data != null && m_ViewVersion == m_ViewParent.MemberViewPrivate.GetViewVersion() )
      {
        return m_Data;
      }

      m_ViewVersion = m_View.GetViewVersion();

      PEList<IMember> m_data = InitializeData();

      // When children may not be shown, the result is an empty list that is still cached, never
      // null.
      if ( !CanShowChildren() )
      {
        m_Data = m_data;
        return m_Data;
      }

      // The placeholder sits at index 0, so Count and the indexer include it while the enumerator
      // skips it; for example, a String container with string chars shown and three visible
      // children has Count 4.
      if ( this.FilteredViewSettings.CanShowStringChars && ContainsCharOfString )
      {
        // we use a null for the extra String-VAR_TEMP
        m_data.Add( null );
      }

      // Without children, the list holds only the placeholder, if one was added.
      IMemberList children = m_ViewParent.RealChildren;
      if ( null == children || children.Count == 0 )
      {
        m_Data = m_data;
        return m_Data;
      }

      // Only members directly under the top-level view count as first level; this decides whether
      // a base member can be shown without the all-base-members setting.
      bool firstLevelMembers = m_ViewParent is IMemberView;

      foreach ( IMember memberPrivate in children )
      {
        if ( null == memberPrivate )
        {
          continue;
        }

        // Each child goes through the recursive dispatch, which may add the child itself, several
        // descendants, or nothing.
        AddMemberToData( m_data, memberPrivate, firstLevelMembers, false );
      }

      AddSectionChildrenData( m_data );

      m_Data = m_data;
      return m_Data;
    }

    /// <summary>
    /// The checks run in a fixed order: the none-element setting hides everything, the top-level
    /// view always shows, base members need section members or all base members shown, and arrays
    /// and other types are then judged by their type data.
    /// </summary>
    private bool CanShowChildren()
    {
      if ( this.FilteredViewSettings.CanShowNoneElement )
      {
        return false;
      }

      if ( m_ViewParent is IMemberView )
      {
        return true;
      }

      var member = m_ViewParent as IMember;
      if( null != member && member.IsBase )
      {
        return (( this.FilteredViewSettings.CanShowSectionMembers  ) || ( this.FilteredViewSettings.CanShowAllBaseMembers ) );
      }

      var tData = m_ViewParent.TypeDataPrivate;
      if ( tData.IsArray )
      {
        // Arrays of plain structs always expand; other arrays expand only when members of external
        // types are shown or the view is a data view.
        if ( TypeDataUtilities.IsPlainStruct( tData ) )
        {
          return true;
        }

        if ( tData.IsExternalType && ( this.FilteredViewSettings.CanShowMembersOfExternalType ) )
        {
          return true;
        }

        return m_View is IMemberDataView;
      }

      if ( !this.FilteredViewSettings.CanShowMembersOfExternalType && tData.IsExternalType )
      {
        return false;
      }

      // Strings expose children only when string chars are shown; any other type reaching the end
      // returns true.
      if ( !this.FilteredViewSettings.CanShowStringChars && tData.IsAnyString )
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Sections, base members and ordinary members are handled in that order of checks; recursion
    /// continues through AddChildrenToData for sections and base members whose own entry is hidden.
    /// </summary>
    private void AddMemberToData( PEList<IMember> data, IMember member, bool isFirstLevelMember, bool skipBaseSections )
    {
      var line = member.GetLine();
      if ( member.IsSection )
      {
        AddSectionMember( data, member, line, skipBaseSections );
      }
      else if ( member.IsBase )
      {
        AddBaseMember( data, member, line, isFirstLevelMember );
      }
      else if ( CanShowMember( line ) )
      {
        AddMemberToData( data, member, line.Section );
      }
    }

    private void AddChildrenToData( PEList<IMember> data, IMember member, bool firstLevelMembers, bool skipBaseSections )
    {
      // The cast requires every section or base member to implement IMemberContainerPrivate;
      // descendants reached this way are never treated as first level.
      var members = ( (IMemberContainerPrivate) member ).RealChildren;
      if ( null == members )
      {
        return;
      }

      foreach ( var cildMember in members )
      {
        AddMemberToData( data, cildMember, firstLevelMembers, skipBaseSections );
      }
    }

    /// <summary>
    /// A section is either listed as one entry or, when its own entry is hidden but its section
    /// passes the filter, replaced in place by its children; for example, with section members off
    /// and the static section on, the Static section's members appear flat in the list.
    /// </summary>
    private void AddSectionMember( PEList<IMember> data, IMember member, IXmlPartLine line, bool skipBaseSections )
    {
      if ( CanShowSectionMember( line, skipBaseSections ) )
      {
        data.Add( member );
      }
      else if ( m_SkipSectionCheck || CanShowSection( line.Section ) )
      {
        AddChildrenToData( data, member, false, skipBaseSections );
      }
    }

    /// <summary>
    /// A base member is listed itself, or it is flattened into its children with skipBaseSections
    /// set, but only when base members and section members are both hidden and all base members are
    /// shown; in any other case it is dropped.
    /// </summary>
    private void AddBaseMember( PEList<IMember> data, IMember member, IXmlPartLine line, bool isFirstLevelMember )
    {
      if ( CanShowBaseMember( line, isFirstLevelMember ) )
      {
        data.Add( member );
      }
      else if ( !this.FilteredViewSettings.CanShowBaseMember && !this.FilteredViewSettings.CanShowSectionMembers && this.FilteredViewSettings.CanShowAllBaseMembers )
      {
        AddChildrenToData( data, member, false, true );
      }
    }

    private bool CanShowSectionMember( IXmlPartLine memberLine, bool skipBaseSections )
    {
      if ( ! this.FilteredViewSettings.CanShowSectionMembers )
      {
        return false;
      }

      // Sections reached through a flattened base member are listed only when base members are
      // shown.
      if ( skipBaseSections && !this.FilteredViewSettings.CanShowBaseMember )
      {
        return false;
      }

      return m_SkipSectionCheck || CanShowSection( memberLine.Section );
    }

    private bool CanShowBaseMember( IXmlPartLine line, bool isFirstLevelMember )
    {
      if ( !CanShowHiddenMember( line ) )
      {
        return false;
      }

      // A non-first-level base member additionally needs the all-base-members setting.
      return ( this.FilteredViewSettings.CanShowBaseMember && ( isFirstLevelMember || this.FilteredViewSettings.CanShowAllBaseMembers ) ) ;
    }

    /// <summary>
    /// A member must pass all three filters: section (unless the section check is skipped), hidden
    /// state and overlay state.
    /// </summary>
    private bool CanShowMember( IXmlPartLine line )
    {
      if ( !m_SkipSectionCheck && !CanShowSection( line.Section ) )
      {
        return false;
      }

      if ( !CanShowHiddenMember( line ) )
      {
        return false;
      }

      if ( !CanShowOverlayMember( line ) )
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Input, Output, InOut and Return share one setting; Section.None always passes, and any
    /// section value not listed here fails.
    /// </summary>
    private bool CanShowSection( Section section )
    {
      switch( section )
      {
        case Section.Input:
        case Section.Output:
        case Section.InOut:
        case Section.Return:
        {
          return this.FilteredViewSettings.CanShowParameterSections;
        }
        case Section.Static:
        {
          return this.FilteredViewSettings.CanShowStaticSection;
        }
        case Section.Temp:
        {
          return this.FilteredViewSettings.CanShowTempSection;
        }
        case Section.Constant:
        {
          return this.FilteredViewSettings.CanShowConstantSection;
        }
      }

      return ( Section.None == section );
    }

    /// <summary>
    /// User-visible lines always pass; hidden lines need the hidden-members setting, and under the
    /// editor view filter they pass only if context validation is globally disabled.
    /// </summary>
    private bool CanShowHiddenMember( IXmlPartLine line )
    {
      if ( line.IsUserVisible )
      {
        return true;
      }
      if ( !this.FilteredViewSettings.CanShowHiddenMembers )
      {
        return false;
      }

      return ( !this.FilteredViewSettings.CanShowChildrenWithEditorViewFilter || GlobalContext.DisableBlockInterfaceContextValidation );
    }

    private bool CanShowOverlayMember( IXmlPartLine line )
    {
      return( this.FilteredViewSettings.CanShowOverlayMembers || !line.IsOverlay() );
    }

    public IEnumerator<IMember> GetEnumerator()
    {
      // Enumeration always uses the filtered data, building it first if needed.
      if ( null != GetData() )
      {
        return GetEnumeratorConsideringCharOfStringHandling();
      }

      return m_ViewParent.GetEnumerator();
    }

    /// <summary>
    /// Advances past the leading null placeholder under the same condition that inserted it in
    /// GetData, so callers start at the first real member.
    /// </summary>
    private IEnumerator<IMember> GetEnumeratorConsideringCharOfStringHandling()
    {
      PEList<IMember>.Enumerator it = this.GetData().GetEnumerator();

      if ( this.FilteredViewSettings.CanShowStringChars && ContainsCharOfString )
      {
        it.MoveNext();
      }

      return it;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public void Add( IMember item )
    {
      // Index -1 is passed on to the parent's InsertMember for appending.
      Insert( -1, item );
    }

    public void Clear()
    {
      // Deletes from the last index to the first inside one declaration transaction; the bound is
      // re-read from GetData because each deletion may change the list.
      using ( var transaction = m_ViewParent.Declaration.Transaction() )
      {
        for ( int idx = GetData().Count - 1; idx >= 0; --idx )
        {
          if ( idx < GetData().Count )
          {
            RemoveAt( idx );
          }
        }
      }
    }

    public bool Contains( IMember item )
    {
      return GetData().Contains( item );
    }

    public void CopyTo( IMember[] array, int arrayIndex )
    {
      GetData().CopyTo( array, arrayIndex );
    }

    public bool Remove( IMember item )
    {
      // The parent deletes first; the cache is patched and the change count updated only when the
      // deletion succeeded and a cache exists. The cast throws InvalidCastException for any other
      // IMember implementation.
      bool result = m_ViewParent.DeleteMember( (Member) item );
      if ( result && ( null != m_Data ) )
      {
        m_Data.Remove( item );
        m_ViewParent.MemberViewPrivate.UpdateChangeCount();
      }

      return result;
    }

    [System.Diagnostics.DebuggerBrowsable( System.Diagnostics.DebuggerBrowsableState.Never )]
    public int Count
    {
      get { return GetData().Count; }
    }

    public bool IsReadOnly
    {
      get
      {
        return !m_ViewParent.IsChangeable( MemberProperty.Me );
      }
    }

    /// <summary>
    /// A null item gives -1; if the reference is not in the list, a member with an equal MemberID
    /// is looked for instead.
    /// </summary>
    public int IndexOf( IMember item )
    {
      if ( null == item )
      {
        return -1;
      }
      var idx = GetData().IndexOf( item );
      if ( -1 != idx )
      {
        return idx;
      }

      return IndexOf( item.MemberID );
    }

    public void Insert( int index, IMember item )
    {
      // Only the item's name, type name and display value are passed on, not the item object; a
      // null item passes null creation parameters.
      CreationParameters creationParams = ( null == item ) ? null : new CreationParameters( item.Name, item.TypeName, item.DisplayValue );
      Insert( index, creationParams );
    }

    public void RemoveAt( int index )
    {
      // The index refers to the filtered list, including a leading placeholder; a null placeholder
      // is handed on to Remove.
      IMember member = this.GetData()[ index ];
      Remove( member );
    }


    public IMember this[ int index ]
    {
      get
      {
        return this.GetData()[ index ];
      }
      set
      {
        throw new System.NotSupportedException( "Replacing a member is not supported" );
      }
    }

    public IMember this[ string memberName ]
    {
      get
      {
        // Null and empty names both throw ArgumentNullException.
        if ( string.IsNullOrEmpty( memberName ) )
        {
          throw new System.ArgumentNullException( "memberName" );
        }

        var view = m_ViewParent.TypeDataPrivate;
        // Arrays and strings are searched in the cached list by name, ignoring case.
        if ( view.IsArray || view.IsAnyString )
        {
          return FindMember( memberName );
        }

        ILineContainer lineContainer = m_ViewParent.GetLineContainer();

        var childrenPart = lineContainer.ChildrenPart;
        // Block and DB parts also search the cached list when sections are shown, so that section
        // members resolve as they appear in the view.
        if ( childrenPart is XmlBlockPart || childrenPart is XmlDBPart )
        {
          if ( m_ViewParent.MemberViewPrivate.CanShow( ViewElements.Sections ) )
          {
            return FindMember( memberName );
          }
        }

        // In all other cases the name is resolved against the container's line storage, not
        // against the filtered list.
        var line = childrenPart.FindMemberByName( memberName );
        if ( null == line )
        {
          var memberView = m_ViewParent.MemberViewPrivate;
          // In a function, the function's own name, compared case-insensitively, is looked up in
          // the cached list when no line matches.
          if( memberView.Declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Function &&
              ((INamespaceInfo)memberView.Declaration).EntityName.Equals( memberName, StringComparison.InvariantCultureIgnoreCase ) )
          {
            // Needed for lookup of ret_val from #Function.ret_val
            // when the function calls itself.
            return this.FindMember( memberName );
          }

          // Supernav support:
          if( "Base".Equals( memberName, StringComparison.OrdinalIgnoreCase )
              && memberView.CanShow( ViewElements.Base )
              && lineContainer.BaseBlock != null )
          {
            return new MemberNav( m_ViewParent, (IXmlPartLine)lineContainer.BaseBlock, 49u );
          }
          // At the top level of a function-block-like declaration whose members live in a DB part,
          // the Static section name yields a new section member over that part.
          if( ( m_ViewParent is IMemberView ) && memberName.Equals( Welrator.PlcLanguages.Public.BlockInterface.MemberUtilities.AsString( Section.Static ), StringComparison.OrdinalIgnoreCase )
              // Check if the merbers are stored in the declaration, which means that the view parent is indeed a FB-like block.
              && memberView.Declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FunctionBlock && childrenPart is XmlDBPart )
          {
            return new SectionMember( memberView, childrenPart );
          }

          return null;
        }

        // Section lines are never returned by name here; GetBySection resolves them.
        if ( line.IsSection )
        {
          return null;
        }

        if ( childrenPart is XmlSectionPart && !object.ReferenceEquals( line.Parent, lineContainer ) )
        {
          // Since section names are not checked against block names on creation, it is possible to
          // also create sections inside sections. This is not a valid position for sections though
          // and we must not search for sections matching the searched name inside of sections.
          // Otherwise it is possible to resolve e.g.
          // "IN/IN/c;" which is not so intended.
          return null;
        }

        // Each successful lookup returns a new MemberNav wrapper over the found line.
        return new MemberNav( m_ViewParent, line );
      }
    }

    private IMember FindMember( string memberName )
    {
      // Returns the first non-null member whose name matches ignoring case, or null.
      return GetData().Find( m => null != m && m.Name.Equals( memberName, StringComparison.OrdinalIgnoreCase ) );
    }

    public IMember GetByID( UInt32 id )
    {
      // Only the LastId part of each member's MemberID is compared.
      return GetData().Find( m => null != m && m.MemberID.LastId == id );
    }

    public IMember GetBySection( Section section )
    {
      IMemberViewPrivate view1 = m_ViewParent.MemberViewPrivate;

      // Returns null unless the view shows sections.
      if ( !view1.CanShow( ViewElements.Sections ) )
      {
        return null;
      }

      IXmlStructuralPartBase parent = m_ViewParent.GetLineContainer().ChildrenPart;
      if ( parent is XmlBlockPart )
      {
        XmlPartLine line = null;
        // A block part with a single line yields that line only if it belongs to the requested
        // section.
        if ( 1 == parent.TotalMemberCount )
        {
          line = parent.LineCollection[ 0 ];

          if ( line.Section != section )
          {
            return null;
          }
        }
        else if ( ( section >= Section.Input ) )
        {
          LineCollection lineCollection1 = parent.LineCollection;
          int i = ( int ) section - 1;
          if ( i < lineCollection1.Count )
          {
            line = lineCollection1[ i ];
          }

          if ( null == line || line.Section != section )
          {
            line = null;
            for ( int iSect = lineCollection1.Count; --iSect>= 0; )
            {
              if ( lineCollection1[ iSect ].Section == section )
              {
                line = lineCollection1[ iSect ];
                break;
              }
            }
          }
        }

        if ( null != line )
        {
          // Each call creates a new SectionMember for the found line.
          return new SectionMember( m_ViewParent, line );
        }
      }
      else if( ( parent is XmlDBPart ) && ( section == Section.Static ) && ( view1.BlockDeclaration.BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.OrganizationBlock ) )
      {
        // for DB in design, the static section itself cannot be found in the member list because it is never directly visible
        // but it is queried in the index operator when going to a member of nested struct like "s.x[3].m".
        // Same if an array of DBs is used.
        return new SectionMember( view1, parent );
      }

      return null;
    }

    /// <summary>
    /// Creates a new member of the parent container type at the end of the list.
    /// This method will not center the view on the created member.
    /// </summary>
    /// <param name="creationParameters">Contains the necessary infos to create the new member
    /// or <code>null</code>.</param>
    /// <returns>The new member.</returns>
    public IMember Add( CreationParameters creationParameters )
    {
      return this.Insert( -1, creationParameters );
    }

    /// <summary>
    /// Creates a new member of the parent container type.
    /// This method will not center the view on the created member.
    /// </summary>
    /// <param name="index">Position where the new member should be created.</param>
    /// <param name="creationParameters">Contains the necessary infos to create the new member
    /// or <code>null</code>.</param>
    /// <returns>The new member.</returns>
    public IMember Insert( int index, CreationParameters creationParameters )
    {
      // Set by the callback only when the parent actually inserted; the parent also supplies the
      // index at which the new member goes into the cache.
      bool ownListUpdate = false;

      IMember member = m_ViewParent.InsertMember( index, creationParameters, ( mm, idx ) =>
        {
          if ( null != m_Data )
          {
            m_Data.Insert( idx, mm );
          }

          ownListUpdate = true;
        }
      );

      if ( ownListUpdate )
      {
        // Recording the version after patching keeps the next GetData from rebuilding; without an
        // insert the version stays untouched, so a changed view still triggers a rebuild.
        m_ViewVersion = m_ViewParent.MemberViewPrivate.GetViewVersion();
      }

      return member;
    }

    public bool Swap( IMember firstMember, IMember secondMember )
    {
      // The cache is not patched here; a changed view version makes GetData rebuild.
      return m_ViewParent.SwapMember( firstMember, secondMember );
    }

    public string GetUniqueName( string hint )
    {
      // Note: that there is no check of the section when creating a new member, so either
      // sections or section members may be checked at this point...
      IXmlStructuralPartBase parent = m_ViewParent.GetLineContainer().ChildrenPart;
      // Uniqueness is decided by the line storage of the children part, not by the filtered list.
      string name = parent.GetUniqueName( hint );
      return name;
    }

    /// <summary>
    /// Refreshes the member list.
    /// </summary>
    /// <remarks>
    /// On next GetData(), the member list will be created once more.
    /// </remarks>
    public virtual void Refresh()
    {
      // Dropping the cache forces the next GetData to rebuild, whatever the view version is.
      m_Data = null;
    }


    public int IndexOf( MemberID memberId )
    {
      var data = this.GetData();
      // Scans from the last entry to the first, so the highest matching index is returned; null
      // placeholders are skipped.
      for ( var idx = data.Count-1; idx >= 0; --idx )
      {
        if( null != data[idx] && data[idx].MemberID == memberId )
        {
          return idx;
        }
      }
      return -1;
    }

  }
}
