/*
 * Declares a query that returns external types paired with XML part roots for a given root and
 * core-object map; the provider fixes inside-type-library mode when creating it.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.Dependencies
{
    internal interface IInvalidDependencyCollector
    {
        List<Tuple<IExternalType, IXmlPartRoot>> GetInvalidDependencies( IXmlPartRoot root, PEDictionary<ICoreObject, ICoreObject> depRoots);
    }
}
