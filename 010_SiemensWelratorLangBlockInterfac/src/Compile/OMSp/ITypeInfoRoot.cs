/*
 * Single-method contract for an object that supplies TypeInfoParams when asked.
 */
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
using Siemens.Welrator.Lang.TisServer.DOLExternal.DBHandling.OfflineInterfaceConsistencyCheck;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    internal interface ITypeInfoRoot
    {
        TypeInfoParams GetTypeInfoParams();
    }
}
