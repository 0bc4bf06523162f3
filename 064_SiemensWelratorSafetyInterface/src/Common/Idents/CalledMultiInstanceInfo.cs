/*
 * Describes a call to a multi-instance, resolving its interface member by name in the parent
 * block. The names of the access path's objects are joined with dots and looked up with
 * GetChildByName on BlockParent's interface. That member supplies MultiInstanceBlock, which in
 * turn decides GetIdentKind and CalledCodeBlock. The single-instance and FC members throw
 * InvalidOperationException.
 */
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    /// <summary>
    /// This class encapsulates multi instance calling information within the ICODE hierarchy.
    /// </summary>
    internal class CalledMultiInstanceInfo : IdentWrapperBase<IMultInstAccess>, ICalledInstanceInfo
    {
        private const string NestedCallSeparator = ".";

        public CalledMultiInstanceInfo(IMultInstAccess ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory)
            : base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory) { }

        protected override IdentKind GetIdentKind()
        {
            IdentKind result = IdentKind.MultiInstanceAccess;
            if (Member.HasMultiInstanceBlock)
            {
                // If MultiInstanceBlock is null because the member's block is not an IFBlock, the
                // null-conditional yields null, the comparison is false and the library flag is
                // not added.
                if (MultiInstanceBlock?.FBlockExtension.Origin == BlockOrigin.Library)
                {
                    result = result | IdentKind.LibraryBlockCall;
                }
            }

            return result;
        }

        public override string Name => VariableName;

        public bool IsMultiInstance => true;

        public ISimaticStorageExtended MultiInstanceAccess => IecplIdent;

        public IFInstanceDataBlock InstanceDataBlock
        {
            get { throw new System.InvalidOperationException("The called instance is of type multi instance. There is no single instance data block available."); }
        }

        public IFBlock MultiInstanceBlock => Member.MultiInstanceBlock as IFBlock;

        public override bool HasMember => true;

        /// <summary>
        /// Recomputed on every read. HasMember is fixed to true and does not depend on what this
        /// lookup returns.
        /// </summary>
        public override IFDataMember Member => BlockParent.BlockInterface.GetChildByName(MultiInstanceName);

        public IFFunction FFunction
        {
            get { throw new System.InvalidOperationException("The called instance is of type multi instance. There is no fc block available."); }
        }

        public IFBlock CalledCodeBlock => MultiInstanceBlock;

        private string MultiInstanceName
        {
            // For access objects named Outer and Inner this gives "Outer.Inner", the nested path
            // that Member looks up.
            get { return string.Join(NestedCallSeparator, MultiInstanceAccess.AccessObjects.Select(t => t.Name)); }
        }
    }
}
