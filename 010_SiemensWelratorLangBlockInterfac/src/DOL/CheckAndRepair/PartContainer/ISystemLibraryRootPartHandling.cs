/*
 * Declares replacement of library root parts: one call swaps in a new system library root part,
 * the other resolves a duplicate against a string-keyed PEDictionary.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
  internal interface ISystemLibraryRootPartHandling
  {
    bool TryReplaceWithNewSystemLibRootPart(ICoreObject interfacePart);
    ICoreObject TryReplaceAndGetDuplicatedLibRootPart(PEDictionary<string, ICoreObject> existingElements, ICoreObject rootPart);
  }
}
