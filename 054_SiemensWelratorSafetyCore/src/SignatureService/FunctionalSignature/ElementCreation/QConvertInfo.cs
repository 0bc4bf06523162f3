namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

    /// <summary>
    /// Contains essential QConvert informations that are necessary because of unsatisfying Pluto/PLCSIM data.
    /// </summary>
    public class QConvertInfo
    {
        /// <summary>
        /// ConnectedToXpRio
        /// </summary>
        internal const string ConnectedToXpRio = "XPRIO";

        /// <summary>
        /// ConnectedToXp123Rio
        /// </summary>
        internal const string ConnectedToXp123Rio = "XP123RIO";

        #region Properties
        /// <summary>
        /// Gets inital index
        /// </summary>
        public uint QConvertIndex { get; }

        /// <summary>
        /// Gets the index within the specified safety diversity profisafe array.
        /// </summary>
        public ByteIndexForQualifiersInProfisafeArray ByteIndexInProfisafeArray { get; }

        /// <summary>
        /// Gets the assigned channels that share the same profisafe byte index and are allocated to the protection unit.
        /// </summary>
        public HashSet<IDiverseFChannel> AssignedChannels { get; }

        /// <summary>
        /// Gets the direction type of the DIX/QDXXX.
        /// </summary>
        public DirectionType DirectionType { get; }

        /// <summary>
        /// Gets the criteria for separation of QConvertInfos. Currently <see cref="ConnectedToXpRio"/> or <see cref="ConnectedToXp123Rio"/>  are used.
        /// </summary>
        public string Criteria { get; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="QConvertInfo"/> class.
        /// </summary>
        /// <param name="byteIndexInProfisafeArray"></param>
        /// <param name="assignedChannels"></param>
        /// <param name="qConvertIndex"></param>
        /// <param name="directionType"></param>
        public QConvertInfo(uint byteIndexInProfisafeArray, IEnumerable<IDiverseFChannel> assignedChannels, uint qConvertIndex, DirectionType directionType)
        {
            this.DirectionType = directionType;
            QConvertIndex = qConvertIndex;
            AssignedChannels = new HashSet<IDiverseFChannel>(assignedChannels);
            ByteIndexInProfisafeArray = new ByteIndexForQualifiersInProfisafeArray(byteIndexInProfisafeArray);
            Criteria = AssignedChannels.First().DiverseFModule.UseXp123 ? ConnectedToXp123Rio : ConnectedToXpRio;
        }
    }
}
