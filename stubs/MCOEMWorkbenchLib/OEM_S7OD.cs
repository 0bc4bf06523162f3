// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the object description of a controller station (environment, unit, object).
namespace MCOEMWorkbenchLib
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct OEM_S7OD
    {
        public uint EnvID;
        public uint EnvType;
        public uint UnitID;
        public uint UnitType;
        public uint ObjectID;
        public uint ObjectType;
    }
}
