/*
 * Gathers parts to delete from the current container and from another one, then exposes their
 * count and the full list.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
  internal interface ISubPartsToDeleteCollector
  {
    void CollectSubPartsToDelete(ICoreObject currentPart);
    void AddPartToDeleteInCurrentContainer(ICoreObject part);
    void AddPartsFromOtherContainer();
    int GetPartsToDeleteFromCurrentContainerCount();
    IEnumerable<ICoreObject> GetPartsToDelete();
  }
}
