using System;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.PlcLanguages.BlockInterface
{
  public sealed class CommonObjectIdResolver : AbstractDlc, 
                                               IStrongCommonObjectIdResolverWithPrefixDetection
  {
    #region IStrongCommonObjectIdResolverWithPrefixDetection members
		/// <summary>
		/// Resolve the common object id given by the id in the specified reader object
		/// </summary>
		/// <param name="reader">Reader for reading the common object ID in the expected format</param>
		/// <param name="parent">Baseobject as parent of the desired commonobject for context</param>
		/// <returns>Fully functional common object with resolved members</returns>
		public object Resolve(ICommonObjectIdReader reader, object parent)
		{
		  if (reader == null)
		  {
		    throw new ArgumentNullException("reader");
		  }
		  if (parent == null)
		  {
		    throw new ArgumentNullException("parent");
		  }

		  var parentCoreObject = parent as ICoreObject;
      // A TRef parent means the element was deleted, so null is returned instead of throwing.
      if ((parentCoreObject != null) && parentCoreObject.IsTRef)
      {
        return null; //Element deleted in the meantime, we cannot do anything
      }
      var currentVersion = reader.ReadByte();
      // Only the current format version is accepted; older or newer IDs throw instead of being
      // guessed at.
      if (currentVersion != CommonObjectIdInstance.CurrentVersion)
      {
        throw new InvalidOperationException("unexpected version. Expected: " +
            CommonObjectIdInstance.CurrentVersion.ToString(CultureInfo.InvariantCulture) + ", was: " +
            currentVersion.ToString(CultureInfo.InvariantCulture));            
      }
      
      var proID = reader.ReadString();
      if (String.IsNullOrEmpty(proID))
      {
        return parent.GetService<IBrowsable>();
      }

      var templateMSDMemberId = MSDMemberId.FromString(proID);
      // Rebuilt from only IdPath and Indices, so any other state parsed from the string is
      // dropped.
      var memberId = new MSDMemberId(templateMSDMemberId.IdPath, templateMSDMemberId.Indices);

      var iParent = parent as IStructureItem;
      if (iParent == null)
      {
        parent = parent.GetService<IStructureItem>();
      }

      var structureItemBase = (IUnifiedStructureItemBase) parent;
      IMemberStructureDataView parentOrRootView = structureItemBase.BlockInterfaceItem.UnifiedMemberView;
      // The lookup view shows structure items and string chars; in the Conversion scope
      // user-hidden members are added as well.
      MsdViewElements userHiddenMemberViewMode = MsdViewElements.StructureItem | MsdViewElements.StringChars;
      MsdViewElements msdViewElements =
        ValidateAndSetUserHiddenMsdViewElements(parentOrRootView.WorkingContext, userHiddenMemberViewMode);
      var createdRootView = (IMemberStructureDataView) parentOrRootView.Clone(msdViewElements);

      MSDMemberId memberIdForLookup = memberId;
      var iStructureMember = structureItemBase.BlockInterfaceItem as IMemberStructureData;
      if (iStructureMember != null)
      {
        MSDMemberId parentMemberId = iStructureMember.MemberId;
        // Array and string parents are combined with CombineFuse, other parents with Combine; this
        // must match how relative IDs were cut when written.
        memberIdForLookup = iStructureMember.TypeData.IsArray || 
                              iStructureMember.TypeData.IsAnyString
          ? parentMemberId.CombineFuse(memberId)
          : parentMemberId.Combine(memberId);
      }
      IMemberStructureData childMember = createdRootView.Lookup(memberIdForLookup);
      return childMember != null ? UnifiedBrowsable.CreateBrowsableMember(childMember) : null;
		}

    /// <summary>
    /// Determines whether the item represented by the shorter element is a prefix
    /// of the item represented by the longer element.
    /// </summary>
    /// <param name="shortElement">Reader of shorter common object id raw data content.</param>
    /// <param name="longElement">Reader of longer common object id raw data content,</param>
    /// <param name="baseObject">The basic object to calculate on.</param>
    /// <returns><c>true</c> if the item represented by the shorter element is a 
    /// prefix of the item represented by the longer element; <c>false</c> otherwise.</returns>
    public bool IsPrefix(ICommonObjectIdReader shortElement, 
      ICommonObjectIdReader longElement, object baseObject)
    {
      if (shortElement == null)
      {
        throw new ArgumentNullException("shortElement");
      }
      if (longElement == null)
      {
        throw new ArgumentNullException("longElement");
      }
      var shortVersion = shortElement.ReadByte();
      var longVersion = longElement.ReadByte();
      if (shortVersion != longVersion)
      {
        return false;
      }
      // Both readers must each be read in byte-then-string order; the order between the two
      // readers does not matter.
      var longMsdMemberIdAsString = longElement.ReadString();
      var shortMsdMemberIdAsString = shortElement.ReadString();
      // An empty short ID stands for the root, which is a prefix of everything; an empty long ID
      // with a non-empty short one is never a prefix.
      if (shortMsdMemberIdAsString.Length == 0)
      {
        return true;
      }
      if (longMsdMemberIdAsString.Length == 0)
      {
        return false;
      }
      var longMsdMemberId = MSDMemberId.FromString(longMsdMemberIdAsString);
      var shortMsdMemberId = MSDMemberId.FromString(shortMsdMemberIdAsString);
      return shortMsdMemberId.IsPrefixOf(longMsdMemberId);
    }

    private static MsdViewElements 
      ValidateAndSetUserHiddenMsdViewElements(IWorkingContext workingContext, MsdViewElements msdViewElements)
    {
      if (workingContext.Scope == "Conversion")
      {
        msdViewElements |= MsdViewElements.UserHiddenMember;   // Needed to represent method variables and ArrayLowerBounds
      }
      return msdViewElements;
    }
    #endregion
	}
}
