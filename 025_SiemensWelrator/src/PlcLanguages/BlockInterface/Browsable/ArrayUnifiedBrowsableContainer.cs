/*
 * Exposes each element of an array member's data as a browsable entry, making a new
 * UnifiedBrowsable on every request instead of caching one. Count, GetEnumerator and IndexOf share
 * one rule: an array that is empty, above the size limit, or rejected by the filter appears empty.
 * The filter is tested only on element 0, and that result applies to every element.
 */
using System;
using System.Collections;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
  /// <summary>
  /// Container describing the array fields of an array member.
  /// </summary>
  
  public sealed class ArrayUnifiedBrowsableContainer : UnifiedBrowsableContainerBase
  {
    #region Constants

    /// <summary>
    /// Upper bound on the element count. For example, 40001 elements give a Count of 40001, but
    /// 40002 give 0, so the whole array shows no entries.
    /// </summary>
    private const int MaximalArraySize = 40001;

    #endregion // Constants

    #region Properties

    private IMemberStructureDataContainer DataContainer
    {
      // Read again on every access. It is null when there is no parent or the parent has no
      // children container.
      get { return Parent?.Children; }
    }

    #endregion // Properties

    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayUnifiedBrowsableContainer"/> class.
    /// </summary>
    /// <param name="parent">The owning parent.</param>
    public ArrayUnifiedBrowsableContainer(IMemberStructureDataBase parent) : base(parent)
    {
    }

    #endregion ctor

    #region IBrowsableContainer Member

    internal override int Count
    {
      get
      {
        int? dataContainerCount = DataContainer?.Count;
        if(dataContainerCount == null || dataContainerCount.Value == 0)
        {
          return 0;
        }
        int msaCount = dataContainerCount.Value;
        // With no filter, only the size limit decides.
        if(Filter == null)
        {
          return msaCount <= MaximalArraySize ? msaCount : 0;
        }
        // Only the first element is wrapped and tested. If it matches, the full count is reported;
        // otherwise the count is zero.
        UnifiedBrowsable child = UnifiedBrowsable.CreateBrowsableMember(DataContainer[0]);
        
        if (FilterMatches(child))
        {
          return msaCount <= MaximalArraySize ? msaCount : 0;
        }
        return 0;
        
      }
    }

    public override UnifiedBrowsable FindEntryByMemberId(MSDMemberId memberId, out int indexEntry)
    {
      indexEntry = -1;

      if(DataContainer == null || !DataContainer.Any())
      {
        return null;
      }

      // The lookup runs through element 0's member view, so the id may resolve to a member nested
      // deeper than a direct child.
      IMemberStructureData lookedUpNode = DataContainer[0].UnifiedMemberView.Lookup(memberId);

      if(lookedUpNode != null)
      {
        var browsableMember = UnifiedBrowsable.CreateBrowsableMember(lookedUpNode);
        if (FilterMatches(browsableMember))
        {
          // The index is the node's position among its own parent's children, which is not
          // necessarily this container.
          indexEntry = lookedUpNode.UnifiedParent.Children.IndexOf(lookedUpNode);
          return browsableMember;
        }
      }

      return null;
    }
    internal override IEnumerator GetEnumerator()
    {
      // Count applies the size limit and the filter, so an oversized or filtered-out array
      // enumerates nothing; otherwise every element is yielded unfiltered.
      if (Count == 0)
      {
        return Enumerable.Empty<UnifiedBrowsable>().GetEnumerator();
      }
      return DataContainer.Select(UnifiedBrowsable.CreateBrowsableMember).GetEnumerator();
    }

    internal override IBrowsable this[int index]
    {
      get
      {
        if (DataContainer == null)
        {
          return null;
        }
        // The index goes straight to the data container, with no range or filter check here.
        return UnifiedBrowsable.CreateBrowsableMember(DataContainer[index]);
      }
    }

    internal override bool Contains(IBrowsable value)
    {
      if (DataContainer == null)
      {
        return false;
      }
      var browsableMember = value as UnifiedBrowsable;
      if (browsableMember == null || !FilterMatches(browsableMember))
      {
        return false;
      }
      return DataContainer.Contains(browsableMember.Member);
    }

    internal override int IndexOf(IBrowsable value)
    {
      if (Count == 0)
      {
        return -1;
      }
      var browsableMember = value as UnifiedBrowsable;
      if (browsableMember == null)
      {
        return -1;
      }

      if (DataContainer == null || Parent.IsDisposed)
      {
        return -1;
      }

      // The Count check above guarantees that element 0 exists for this[0].
      if (!(browsableMember.BelongsToSameBlock((UnifiedBrowsable) this[0]) && Contains(value)))
      {
        return -1;
      }

      if (!FilterMatches(browsableMember))
      {
        return -1;
      }

      return DataContainer.IndexOf(browsableMember.Member);
    }

    /// <summary>
    /// Nothing is cached here, so there is nothing to reload.
    /// </summary>
    internal override void Refresh()
    {
      
    }

    #endregion //IBrowsableContainer Member

    #region ToString

    /// <summary>
    /// Gets the name and DataContainer.ToString()
    /// </summary>
    /// <returns>string defined above</returns>
    public override string ToString()
    {
      return "ArrayUnifiedBrowsableContainer for MSA=" + DataContainer;
    }

    #endregion // ToString
  }
}
