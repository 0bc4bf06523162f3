// Stands in for the workbench COM type library of the motion-control engineering host (MCOEMWorkbenchLib;
// no registry serves it): the data of one item of the navigator tree.
namespace MCOEMWorkbenchLib
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct OEM_UMCTreeManItemData
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public string bstrObjName;
        public System.Guid guidObj;
        public System.Guid guidObjType;
        public int lStateFlags;
        public int varbObjIsVirtual;
        public int varbObjIsVisible;
    }
}
