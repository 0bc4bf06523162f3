/*
 * Supplies array values for signature members. From a data block, library block name, generic
 * array member name, the members to initialise and a signature type string, GetValues returns the
 * values as a long array.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal interface IArrayBSignaturesValueSupplier : IValueDbMemberArraySupplier, IValueDbMemberSupplierBase, IMemberSupplierBase<FailsafeLibraryPlusBlockParamType>
    {
        long[] GetValues(IFDataBlock db, string libBlockName, string bSignatureGenericArrayMemberName, IEnumerable<ICompileInterfaceMember> arrayMemberToBeInitializeds, string bSignatureTpye);
    }
}
