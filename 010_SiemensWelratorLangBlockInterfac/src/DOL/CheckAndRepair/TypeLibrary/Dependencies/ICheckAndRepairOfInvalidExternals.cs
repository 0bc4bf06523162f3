/*
 * Takes erroneous externals as tuples, each pairing an external type with an XML part root. The
 * same call also receives a map of dependency roots, the copy-version element and an
 * inside-type-library flag.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;
using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies
{
  internal interface ICheckAndRepairOfInvalidExternals
  {
    void CheckAndRepair(IDeclaration declaration, List<System.Tuple<Storage.IExternalType, Storage.IXmlPartRoot>> erroneousExternals, PEDictionary<ICoreObject, ICoreObject> depRoots, ICoreObject copyVersionElement, bool insideTypeLibrary);
  }
}
