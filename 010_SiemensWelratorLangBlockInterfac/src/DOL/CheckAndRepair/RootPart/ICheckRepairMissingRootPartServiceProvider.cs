/*
 * Supplies the missing-root-part check with a root-part lookup, the source block of an instance DB
 * and a failsafe-block test.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.RootPart
{
  internal interface ICheckRepairMissingRootPartServiceProvider
  {
    ICoreObject GetRootPart(ICoreObject coreObject);
    ICoreObject GetSourceBlockOfInstanceDb(ICoreObject blockCoreObject);
    bool IsCodedFailsafeBlockInTypeLibrary(ICoreObject coreObject);    
  }
}
