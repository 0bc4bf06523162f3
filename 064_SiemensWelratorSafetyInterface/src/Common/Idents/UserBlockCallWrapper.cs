/*
 * Wraps a call to a user code block, reports the code block access kind and exposes the called
 * block and its block class from the wrapped operand.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Safety.Interface.FOM;

    internal class UserBlockCallWrapper : IdentWrapperBase<ICodeBlockOperand>, ICodeBlockCallWrapper
    {
        public UserBlockCallWrapper(ICodeBlockOperand ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
		{ }

        protected override IdentKind GetIdentKind()
        {
            return IdentKind.CodeBlockAccess;
        }

        public IFCodeBlock CodeBlock
        {
            get
            {
                // The block is fetched from the operand and wrapped anew on each read.
                return FailsafeObjectFactory.Create<IFCodeBlock>(IecplIdent.GetBlock());
            }
        }

        public bool HasCodeBlock
        {
            get
            {
                IFCodeBlock code;
                // Reports whether the operand's block can be wrapped as an IFCodeBlock; the
                // wrapper it creates is discarded.
                return FailsafeObjectFactory.TryCreate(IecplIdent.GetBlock(), out code);
            }
        }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlockType
        {
            get
            {
                return IecplIdent.BlockType;
            }
        }
    }
}
