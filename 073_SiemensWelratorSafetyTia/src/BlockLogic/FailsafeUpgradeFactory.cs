using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal class FailsafeUpgradeFactory : AbstractFactory, IFailsafeUpgradeFactory
    {
        public FailsafeUpgradeFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
        }

        public IFailsafeBlockUpgrader CreateBlockUpdater(IFBlock fBlock, IConvertInfo conversionInfo)
        {
            // Data blocks always get the no-op upgrader, even when they pass the version and role
            // tests.
            if (IsClassicCodedV11Block(fBlock, conversionInfo) && !(fBlock is IFDataBlock))
            {
                return new ClassicV11CodedBlockUpgrader(fBlock);
            }

            return new NothingToDoUpgrader(fBlock);
        }

        private bool IsClassicCodedV11Block(IFBlock block, IConvertInfo conversionInfo)
        {
            // The version compared is the one the block's type had before conversion, taken from
            // the conversion info. HasBlockExtension is tested before FBlockExtension is read.
            return IsV11orOlderBlock(conversionInfo.GetOldVersion(block.TypeInfo))
                && block.HasBlockExtension
                && block.FBlockExtension.Role == FBlockExtensions.BlockMainRole.FB_FC;
        }

        private bool IsV11orOlderBlock(System.Version blockVersion)
        {
            return blockVersion <= s_V11;
        }

        private static readonly System.Version s_V11 = new System.Version(2, 0, 0, 0);
    }
}
