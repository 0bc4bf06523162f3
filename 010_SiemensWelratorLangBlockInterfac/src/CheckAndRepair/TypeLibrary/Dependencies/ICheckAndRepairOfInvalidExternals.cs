/*
 * Declares one void operation that takes a declaration, its erroneous external types each paired
 * with an XML part root, and a core-object map.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary.Dependencies
{
    internal interface ICheckAndRepairOfInvalidExternals
    {
        /// <summary>
        /// The logger and repair flag are not parameters here; they are bound when the provider
        /// creates the instance.
        /// </summary>
        void CheckAndRepair( IDeclaration declaration, List<Tuple<IExternalType, IXmlPartRoot>> erroneousExternals, Automation.Basics.Collections.Generic.PEDictionary<Siemens.Automation.ObjectFrame.ICoreObject, Siemens.Automation.ObjectFrame.ICoreObject> depRoots, Siemens.Automation.ObjectFrame.ICoreObject copyVersionElement, bool insideTypeLibrary );
    }
}
