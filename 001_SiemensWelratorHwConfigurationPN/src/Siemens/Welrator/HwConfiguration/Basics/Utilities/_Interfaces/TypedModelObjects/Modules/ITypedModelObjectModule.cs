/*
 * A module's typed model object, which lists its runtime submodules and takes a visitor through
 * Accept.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules
{
    public interface ITypedModelObjectModule : ITypedModelObjectBase
    {
        IEnumerable<ITypedModelObjectPNSubmodule> RuntimeSubmodules { get; }

        void Accept(ITypedObjectModelVisitor visitor);
    }
}
