/*
 * FCommunicationInfo is a serializable record of one F-Communication: its name, timeout, GUID,
 * direction and the Rid of the instance DB tied to it. Both constructors fill every property, and
 * all properties stay writable afterwards.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes
{
    [Serializable()]
    public class FCommunicationInfo : IFCommunicationInfo
    {
        #region Constructor

        /// <summary>
        /// The arguments are stored exactly as given, with no range or null checks. A null name, a
        /// negative timeout or an empty GUID is kept as passed.
        /// </summary>
        public FCommunicationInfo(string communicationName, int timeout, Guid guid, Direction direction, uint ridOfAssociatedIdb)
        {
            this.CommunicationName = communicationName;
            this.Timeout = timeout;
            this.CommunicationGuid = guid;
            this.Direction = direction;
            this.RidOfAssociatedIdb = ridOfAssociatedIdb;
        }

        /// <summary>
        /// Defaults: empty name, zero timeout, empty GUID, Input direction (data only read) and Rid 0.
        /// </summary>
        public FCommunicationInfo()
            : this(String.Empty, 0, Guid.Empty, Direction.Input, 0)
        {
        }

        #endregion

        #region Properties
        public string CommunicationName
        {
            get;
            set;
        }

        public int Timeout
        {
            get;
            set;
        }

        public Guid CommunicationGuid
        {
            get;
            set;
        }

        public Direction Direction
        {
            get;
            set;
        }

        public uint RidOfAssociatedIdb
        {
            get;
            set;
        }

        #endregion
    }
}
