/*
 * Declares a managed view of a COM property bag: an IUnknown-based interface with the given IID
 * whose members read and write values by property name. Its methods fill vtable slots in the order
 * they are declared.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.Guid("55272A00-42CB-11CE-8135-00AA004BB851")]
    public interface IPropertyBag
    {
        /// <summary>
        /// PreserveSig hands back the raw HRESULT instead of throwing, so callers must check the
        /// returned value themselves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        System.Int32 Read([System.Runtime.InteropServices.In] string pszPropName, [System.Runtime.InteropServices.Out] out object pVar, [System.Runtime.InteropServices.In] System.IntPtr pErrorLog);

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        Int32 RemoteRead([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pszPropName, 
            [System.Runtime.InteropServices.Out] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pVar, 
            [System.Runtime.InteropServices.In] IntPtr pErrorLog, 
            [System.Runtime.InteropServices.In] UInt32 varType,
            [System.Runtime.InteropServices.In] IntPtr pUnkObj);

        /// <summary>
        /// Without PreserveSig, a failing HRESULT is raised as an exception, and the Int32 return
        /// is marshalled as a trailing retval argument.
        /// </summary>
        System.Int32 Write([System.Runtime.InteropServices.In] string pszPropName, object pVar);
    }
}
