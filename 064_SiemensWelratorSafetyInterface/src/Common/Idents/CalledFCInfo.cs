/*
 * Describes a call to an FC block as an ICalledInstanceInfo. Such a call has no instance data, so
 * the single-instance and multi-instance members throw InvalidOperationException and only the
 * FC-related members return values. The called block is built on each read by passing the ident's
 * GetBlock result to the failsafe object factory, then viewed as IFFunction for FFunction and
 * CalledCodeBlock.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// This class encapsulates <see cref="IFC"/> calling information within the ICODE hierarchy.
    /// </summary>
    internal class CalledFCInfo : IdentWrapperBase<IFCBlock>, ICalledInstanceInfo
    {
        public CalledFCInfo(IFCBlock ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory) { }

        public override string Name => VariableName;

        /// <summary>
        /// Adds LibraryBlockCall only when IsLibraryBlock holds; otherwise OR-ing 0 leaves the
        /// value as plain CallFC.
        /// </summary>
        protected override IdentKind GetIdentKind() => IdentKind.CallFC | (IsLibraryBlock ? IdentKind.LibraryBlockCall : 0);

        public bool IsMultiInstance => false;

        public ISimaticStorageExtended MultiInstanceAccess
        {
            get { throw new System.InvalidOperationException("The called instance is of type FC. There is no multi instance block available."); }
        }

        public IFInstanceDataBlock InstanceDataBlock
        {
            get { throw new System.InvalidOperationException("The called instance is of type FC. There is no single instance data block available."); }
        }

        public IFBlock MultiInstanceBlock
        {
            get { throw new System.InvalidOperationException("The called instance is of type FC. There is no multi instance block available."); }
        }

        public IFFunction FFunction => (IFFunction)CodeBlock;

        public IFBlock CalledCodeBlock => FFunction;

        public BlockClass BlockType => BlockClass.FC;

        public IFCodeBlock CodeBlock => FailsafeObjectFactory.Create<IFCodeBlock>(IecplIdent.GetBlock());

        public bool HasCodeBlock => !IecplIdent.GetBlock().IsTRef;

        /// <summary>
        /// The &amp;&amp; order matters: FFunction is read only after HasCodeBlock confirms the
        /// block is not a type reference (IsTRef), and FBlockExtension only after HasBlockExtension
        /// is true.
        /// </summary>
        private bool IsLibraryBlock => HasCodeBlock && FFunction.HasBlockExtension && FFunction.FBlockExtension is IFLibraryBlock;
    }
}
