/*
 * Wraps direct access to a data block and tells whether that block is based on a UDT.
 * DataBlockBase creates the block object from the ident through the failsafe object factory on
 * each read. TryGetUdt checks that object first as a failsafe UDT data block, then as a plain UDT
 * data block.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// This class encapsulates <see cref="IDBBlock"/> within the ICODE hierarchy.
    /// </summary>
    internal class DBBlockAccessWrapper : IdentWrapperBase<IDBBlock>
    {
        public DBBlockAccessWrapper(IDBBlock ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory) : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory) { }

        protected override IdentKind GetIdentKind()
        {
            return IdentKind.DBBlockAccess;
        }

        public override IOfflineBlockBase DataBlockBase
        {
            get { return FailsafeObjectFactory.Create<IOfflineBlockBase>(IecplIdent.GetBlock()); }
        }

        /// <summary>
        /// A failsafe DB that is not an IFUdtFDataBlock still falls through to the IUdtDataBlock
        /// test; if neither matches, udt is set to null and false is returned.
        /// </summary>
        public override bool TryGetUdt(out IUdt udt)
        {
            if (IsFailsafeDB)
            {
                if (DataBlockBase is IFUdtFDataBlock failsafeUdtDataBlock)
                {
                    udt = failsafeUdtDataBlock.FUdt;
                    return true;
                }
            }

            if (DataBlockBase is IUdtDataBlock udtDataBlock)
            {
                udt = udtDataBlock.Udt;
                return true;
            }

            udt = null;
            return false;
        }

        private bool IsFailsafeDB
        {
            get { return DataBlockBase is IFDataBlock; }
        }
    }
}
