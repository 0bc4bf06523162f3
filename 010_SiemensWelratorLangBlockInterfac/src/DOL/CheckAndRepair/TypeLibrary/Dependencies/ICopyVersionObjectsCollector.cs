/*
 * Returns a PEDictionary keyed and valued by ICoreObject, the same type the invalid-dependency
 * code takes as depRoots.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Internal;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies
{
  internal interface ICopyVersionObjectsCollector
  {
    PEDictionary<ICoreObject, ICoreObject> GetCopyVersionObjects(ICoreObject copyVersionElement,
      IConsistencyLogger logger);
  }
}
