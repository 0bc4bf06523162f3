/*
 * Turns an IIECPLObject into the ICompileEntity the make compiles; IBlockInfo exposes the same
 * pair through its IECPLObject and CompileEntity properties.
 */
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    internal interface ICompileEntityFactory
    {
        ICompileEntity CreateCompileEntity(IIECPLObject iecplObject);
    }
}
