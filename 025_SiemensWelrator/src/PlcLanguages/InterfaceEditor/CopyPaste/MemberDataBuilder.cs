/*
 * Chainable extension methods fill a MemberData from an IMemberCopyData. Each returns the same
 * instance so calls can be stacked, and each returns null when given null, so a null passes
 * through the whole chain. SetGeneralProperties sets Path, which SetPropertiesForCutOperation and
 * SetPropertiesForArray both read, so it must run before them. The two SetForAosCachableProperties
 * overloads take type and HMI settings either from the copy data or from another MemberData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste
{
  /// <summary>
  /// Helper to build up <see cref="MemberData"/> instances by stacking setting functions.
  /// </summary>
  internal static class MemberDataBuilder
  {
    #region Properties

    internal static MemberData SetGeneralProperties(this MemberData memberData, IMemberCopyData memberCopyData, BlockContextInfo blockContextInfo)
    {
      if(memberData == null)
      {
        return null;
      }

      // When the copy data has no id, Path stays unset, and the later cut and array steps then
      // skip their path-based work.
      if (memberCopyData.MemberId != null)
      {
        memberData.Path = memberCopyData.MemberId.ToString();
      }

      memberData.CommentDictionary = memberCopyData.Comments;
      memberData.UdaDictionary = memberCopyData.UDAs;
      memberData.Value = memberCopyData.DisplayValue;
      memberData.Constants = memberCopyData.Constants;

      // Block id and PLC version come from the supplied block context when there is one, otherwise
      // from the copy data's own context. A null version leaves PlcVersion unchanged.
      if (blockContextInfo != null)
      {
        memberData.BlockID = blockContextInfo.BlockId;
        if (blockContextInfo.PlcFwVersion != null)
        {
          memberData.PlcVersion = blockContextInfo.PlcFwVersion;
        }
      }
      else
      {
        memberData.BlockID = memberCopyData.Context.BlockId;
        if (memberCopyData.Context.PlcFwVersion != null)
        {
          memberData.PlcVersion = memberCopyData.Context.PlcFwVersion;
        }
      }
      
      // A member counts as an overlay only if it both claims to be one and names the member it
      // overlays, which GetMainOverlayMember then resolves.
      memberData.IsOverlayMember = memberCopyData.IsOverlayMember && (memberCopyData.OverlayOfMember != null);

      if(memberData.IsOverlayMember)
      {
        IMemberCopyData mainOverlayMemberCopyData = GetMainOverlayMember(memberCopyData);
        memberData.OverlayMemberPath = mainOverlayMemberCopyData.MemberId.ToString();
        memberData.OverlayMemberName = mainOverlayMemberCopyData.Name;
      }

      return memberData;
    }

    internal static MemberData SetPropertiesForCutOperation(this MemberData memberData, IMemberCopyData memberCopyData)
    {
      if(memberData == null)
      {
        return null;
      }

      if(memberData.Path != null)
      {
        // The existing path becomes the proposed member id for the later paste.
        memberData.ProposedMemberID = memberData.Path;
      }

      memberData.ProposedLocalId = memberCopyData.LocalId;
        
      return memberData;
    }

    internal static MemberData SetForAosCachableProperties(this MemberData memberData, IMemberCopyData memberCopyData)
    {
      if(memberData == null)
      {
        return null;
      }

      memberData.Name = memberCopyData.Name;
      memberData.Type = memberCopyData.TypeName;
      memberData.Remanence = memberCopyData.Remanence;
      memberData.IsHMIReadOnly = memberCopyData.IsHmiReadOnly;
      memberData.IsHMIRelevant = memberCopyData.IsHmiAccessible;
      memberData.IsHMIVisible = memberCopyData.IsHmiVisible;
      memberData.SetPoint = memberCopyData.IsSetPoint;
      memberData.AdditionalTypeInfo = memberCopyData.AdditionalTypeInfo;

      return memberData;
    }
      
    /// <summary>
    /// Copies the AOS cachable properties from <paramref name="copyFromMemberData"/>;
    /// the name is taken from <paramref name="memberCopyData"/>.
    /// </summary>
    /// <param name="memberData"></param>
    /// <param name="memberCopyData"></param>
    /// <param name="copyFromMemberData">
    /// the MemberData to be copied from, has to be of the PLC
    /// </param>
    /// <returns></returns>
    internal static MemberData SetForAosCachableProperties(this MemberData memberData, 
      IMemberCopyData memberCopyData, 
      MemberData copyFromMemberData)
    {
      if(memberData == null)
      {
        return null;
      }

      var containerMemberName = memberCopyData.Name;
      var memberDataName = copyFromMemberData.Name;

      // Both branches yield the copy data's name, because the first branch is taken only when the
      // two names are equal.
      memberData.Name = String.Equals(containerMemberName, memberDataName) 
        ? memberDataName : containerMemberName;
      // All remaining settings come from copyFromMemberData, not from memberCopyData.
      memberData.Type = copyFromMemberData.Type;
      memberData.Remanence = copyFromMemberData.Remanence;
      memberData.IsHMIReadOnly = copyFromMemberData.IsHMIReadOnly;
      memberData.IsHMIRelevant = copyFromMemberData.IsHMIRelevant;
      memberData.IsHMIVisible = copyFromMemberData.IsHMIVisible;
      memberData.SetPoint = copyFromMemberData.SetPoint;
      memberData.AdditionalTypeInfo = copyFromMemberData.AdditionalTypeInfo;

      return memberData;
    }

    #endregion // Properties

    #region Arrays

    internal static MemberData SetPropertiesForArray(this MemberData memberData, IMemberCopyData arrayMemberCopyData)
    {
      if(memberData == null)
      {
        return null;
      }

      // Both dictionaries are created even when Path is null, so the renderer still writes
      // ArrayValues and ArrayComments elements, possibly empty.
      if(memberData.ArrayValues == null)
      {
        memberData.ArrayValues = new Dictionary<string, string>();
      }

      if (memberData.ArrayComments == null)
      {
        memberData.ArrayComments = new Dictionary<string, IDictionary<string, string>>();
      }

      if(memberData.Path == null)
      {
        return memberData;
      }

      // Each child is keyed by its member id string. Dictionary.Add throws on a duplicate key, for
      // example when this runs twice on the same MemberData.
      foreach (IMemberCopyData arrayMemberOfMemberCopyData in arrayMemberCopyData.Children)
      {
        string arrayElementMemberId = arrayMemberOfMemberCopyData.MemberId.ToString();
        memberData.ArrayValues.Add(arrayElementMemberId, arrayMemberOfMemberCopyData.DisplayValue);
        memberData.ArrayComments.Add(arrayElementMemberId, arrayMemberOfMemberCopyData.Comments);
      }
      return memberData;
    }

    #endregion // Arrays

    #region Types

    internal static MemberData SetPropertiesForExternalType(this MemberData memberData, IMemberCopyData memberCopyData)
    {
      if(memberData == null)
      {
        return null;
      }

      // Only sets the flag; memberCopyData is not read.
      memberData.StructuredDataType = true;
      return memberData;
    }
    #endregion // Types

    #region private

    /// <summary>
    /// Gets the copy data of the member that the given member overlays.
    /// </summary>
    /// <param name="memberCopyData"></param>
    /// <returns></returns>
    private static IMemberCopyData GetMainOverlayMember(IMemberCopyData memberCopyData)
    {
      // Asks the overlaid object for its IMemberCopyData service.
      IMemberCopyData overlayOfMemberCopyData = memberCopyData.OverlayOfMember.GetService<IMemberCopyData>();
      return overlayOfMemberCopyData;
    }

    #endregion
  }
}
