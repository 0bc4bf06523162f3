/*
 * Declares one Visit overload for each typed model object kind: station, interface container,
 * module, PROFINET interface, port and submodule. Overloads are chosen by the argument's static
 * type when compiled, not by its runtime type.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base
{
    /// <summary>Visits the typed model objects of a station (each object calls the overload of its kind).</summary>
    public interface ITypedObjectModelVisitor
    {
        void Visit(ITypedModelObjectStation station);

        /// <summary>
        /// Because the interface container derives from the module interface, an argument
        /// statically typed as a container picks this overload. An argument typed only as a module
        /// picks the module overload.
        /// </summary>
        void Visit(ITypedModelObjectInterfaceContainer interfaceContainer);

        void Visit(ITypedModelObjectModule module);

        void Visit(ITypedModelObjectPNInterface pnInterface);

        void Visit(ITypedModelObjectPNPort port);

        void Visit(ITypedModelObjectPNSubmodule submodule);
    }
}
