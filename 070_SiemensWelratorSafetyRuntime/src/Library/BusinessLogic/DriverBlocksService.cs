/*
 * Resolves driver schemas from the blocks provider for three kinds of block information. Each
 * public overload forwards to one private helper that takes the common base type, so the overloads
 * differ only in which key type a caller may pass. The helper never returns null.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class DriverBlocksService : FailsafeLibraryElementServiceBase, IDriverBlocksService
    {
        internal DriverBlocksService(IFailsafeLibraryBlFactory failsafeLibraryBlFactory)
            : base(failsafeLibraryBlFactory)
        {
        }

        public IDriverSchema GetDriverBlock(NamedBlockInformationBase driverBlockInformation)
        {
            return GetDriverSchema(driverBlockInformation);
        }

        public IDriverSchema GetDriverBlock(ChannelDriverBlockInformation channelDriverBlockInformation)
        {
            return GetDriverSchema(channelDriverBlockInformation);
        }

        public IDriverSchema GetDriverBlock(QAnalogConvertBlockInformation qAnalogConvertBlockInformation)
        {
            return GetDriverSchema(qAnalogConvertBlockInformation);
        }

        private IDriverSchema GetDriverSchema(BlockInformationBase blockInformation)
        {
            var codeBlock = FailsafeLibraryBlFactory.BlocksProvider.GetBlock(blockInformation) as IDriverSchema;
            // A null from the provider and a block that is not an IDriverSchema both land here and
            // raise ArgumentException.
            if (codeBlock == null)
            {
                throw new ArgumentException(nameof(codeBlock));
            }

            return codeBlock;
        }
    }
}
