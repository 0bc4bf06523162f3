/*
 * Declares a block instance that joins the IBlockEvtalinbleWithIdb and IHasInstance contracts and
 * adds a read-only runtime group.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal interface IBlockInstance : IBlockEvtalinbleWithIdb, IHasInstance
    {
        IFRuntimegroup Runtimegroup { get; }
    }
}
