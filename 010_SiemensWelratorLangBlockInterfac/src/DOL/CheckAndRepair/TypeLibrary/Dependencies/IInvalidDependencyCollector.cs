/*
 * Takes an XML part root and the dependency-root map and returns a list of external-type and
 * part-root tuples, the exact type ICheckAndRepairOfInvalidExternals accepts.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies
{
  internal interface IInvalidDependencyCollector
  {
    List<System.Tuple<Storage.IExternalType, Storage.IXmlPartRoot>> GetInvalidDependencies(Storage.IXmlPartRoot root, PEDictionary<ICoreObject, ICoreObject> depRoots);
  }
}
