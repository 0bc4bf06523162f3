/*
 * Base of the typed PN submodule views: each lists its own sub-submodules, of this same type, and
 * accepts an ITypedObjectModelVisitor.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules
{
    public interface ITypedModelObjectPNSubmodule : ITypedModelObjectBase
    {
        IEnumerable<ITypedModelObjectPNSubmodule> SubSubmodules { get; }

        void Accept(ITypedObjectModelVisitor visitor);
    }
}
