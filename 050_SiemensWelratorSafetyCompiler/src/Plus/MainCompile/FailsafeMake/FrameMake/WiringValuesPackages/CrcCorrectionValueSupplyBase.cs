/*
 * Shared base for the CRC-correction suppliers. It stores the identifier-mapping factory that
 * subclasses use to obtain B-signatures and lets them reach the function block behind the member
 * being supplied. GetValue stays abstract, so each subclass computes its own number.
 */
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    internal abstract class CrcCorrectionValueSupplyBase : FromSingleCallBase, IValueSelection
    {
        protected readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

        #region Overrides of FromSingleCallBase

        protected abstract override long GetValue();

        #endregion

        protected CrcCorrectionValueSupplyBase(IIdentifierMappingFactory identifierMappingFactory, IPlainTree plainTree)
            : base(plainTree)
        {
            // Checked here so that a missing factory fails at construction instead of on the first
            // GetValue call.
            if (identifierMappingFactory == null)
            {
                throw new ArgumentNullException("identifierMappingFactory");
            }
            m_IdentifierMappingFactory = identifierMappingFactory;
        }

        protected IOfflineBlockBase GetFunctionBlock()
        {
            // Only members of an F instance data block have an owning function block here. Any
            // other block kind, or a null block, raises InvalidOperationException.
            var idb = MemberSupply.DataMember.Block as IFInstanceDataBlock;
            if (idb == null)
            {
                throw new InvalidOperationException(("The datablock of datamember is not of type IFInstanceDataBlock!"));
            }
            return idb.FunctionBlock;
        }
    }
}
