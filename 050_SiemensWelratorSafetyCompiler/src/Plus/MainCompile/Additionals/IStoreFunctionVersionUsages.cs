/*
 * Declares one operation that stores the function versions an F program uses, returning nothing.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals
{
    internal interface IStoreFunctionVersionUsages
    {
        void StoreUsedFunctionVersions(IFProgram fProgram);
    }
}
