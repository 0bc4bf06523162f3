/*
 * Describes a call to an FB through its own instance data block. The instance data block is built
 * on each read from the ident's GetBlock result by the failsafe object factory. Its name, function
 * block and library origin give Name, CalledCodeBlock and the ident kind, while the multi-instance
 * and FC members throw InvalidOperationException.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// This class encapsulates single instance <see cref="IFB"/> calling information within the ICODE hierarchy.
    /// </summary>
    internal class CalledSingleInstanceInfo : IdentWrapperBase<ITypeOperand>, ICalledInstanceInfo
    {
        public CalledSingleInstanceInfo(ITypeOperand ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory) : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory) { }

        public override string Name => InstanceDataBlock.BlockName;

        public bool IsMultiInstance => false;

        protected override IdentKind GetIdentKind()
        {
            IdentKind result = IdentKind.InstanceDataBlockCall;

            // HasFunctionBlock is checked first so that FunctionBlock is not read when the data
            // block has none; in that case the kind stays InstanceDataBlockCall without the
            // library flag.
            if (InstanceDataBlock.HasFunctionBlock && InstanceDataBlock.FunctionBlock.FBlockExtension.Origin == BlockOrigin.Library)
            {
                result = result | IdentKind.LibraryBlockCall;
            }

            return result;
        }

        public ISimaticStorageExtended MultiInstanceAccess
        {
            get
            {
                throw new System.InvalidOperationException("The called instance is of type single instance. There is no multi instance access ident available.");
            }
        }

        public IFInstanceDataBlock InstanceDataBlock => FailsafeObjectFactory.Create<IFInstanceDataBlock>(IecplIdent.GetBlock());

        public IFBlock MultiInstanceBlock
        {
            get { throw new System.InvalidOperationException("The called instance is of type single instance. There is no multi instance access ident available."); }
        }

        public IFFunction FFunction
        {
            get { throw new System.InvalidOperationException("The called instance is of type single instance. There is fc block available."); }
        }

        /// <summary>
        /// Goes through InstanceDataBlock, so each read calls the factory again before reaching the
        /// function block.
        /// </summary>
        public IFBlock CalledCodeBlock => InstanceDataBlock.FunctionBlock;
    }
}
