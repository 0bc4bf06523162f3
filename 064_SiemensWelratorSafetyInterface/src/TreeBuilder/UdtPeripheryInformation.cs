/*
 * Holds the F-module of a UDT and the F-channels it uses. Each channel is a byte offset, a cover
 * channel and a flag for analog input.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal class UdtPeripheryInformation : IUdtPeripheryInformation
    {
        internal UdtPeripheryInformation()
        {
            UsedFChannels = new List<(uint byteOffset, ICoverChannel channel, bool isAnaInChannel)>();
        }

        public IFModule FModule { get; internal set; }

        /// <summary>
        /// Consumers of the interface see only an enumerable view, while internal code adds entries
        /// through the IList property below.
        /// </summary>
        IEnumerable<(uint byteOffset, ICoverChannel channel, bool isAnaInChannel)> IUdtPeripheryInformation.UsedFChannels
        {
            get { return UsedFChannels; }
        }

        internal IList<(uint byteOffset, ICoverChannel channel, bool isAnaInChannel)> UsedFChannels { get; }
    }
}
