/*
 * Matches an offline block with an online block when both are non-null, neither is deleted,
 * BlockID, Name and HasNamespace are equal, and UnitName agrees ignoring case under the invariant
 * culture. Null arguments throw ArgumentNullException.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using System;

namespace Siemens.Welrator.Lang.Online.Matching.Rules
{
   /// <summary>
   /// Common matching rule for blocks including Classic blocks.
   /// </summary>
   internal class OnlinePlusMatchingRule : IMatchingRule<ISoftwareBlock, ISoftwareBlock>
   {
      public bool Matches(ISoftwareBlock offlineBlock, ISoftwareBlock onlineBlock)
      {
         if (offlineBlock == null)
            throw new ArgumentNullException(nameof(offlineBlock));

         if (onlineBlock == null)
            throw new ArgumentNullException(nameof(onlineBlock));

         // Name is compared with ordinal, case-sensitive string equality, unlike UnitName.
         return offlineBlock.BlockID == onlineBlock.BlockID
            && offlineBlock.Name == onlineBlock.Name
            && !offlineBlock.IsDeleted
            && !onlineBlock.IsDeleted
            && string.Compare(offlineBlock.UnitName, onlineBlock.UnitName, StringComparison.InvariantCultureIgnoreCase) == 0
            && offlineBlock.HasNamespace == onlineBlock.HasNamespace;
      }
   }
}
