namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The columns of an address mapping grid.
    /// </summary>
    public class AddressMapColumnSetup
    {
        public AddressMapColumnSetup(ColumnIds columnId)
        {
            ColumnId = columnId;
        }

        /// <summary>The column this setup is of.</summary>
        public ColumnIds ColumnId { get; }

        /// <summary>The arrow of the direction column: which way the data of a mapping flows, seen from the remote side.</summary>
        public enum ArrowDirection
        {
            Empty,
            Left,
            Right,
            Bidirectional
        }

        public enum ColumnIds
        {
            Name,
            CommunicationType,
            InterfaceType,
            InternalStartAddress,
            ArrowDirection,
            ExternalStartAddress,
            TransferAreaLength,
            IsochronMode,
            IntUse,
            SharedRelatedPartner,
            Comment
        }
    }
}
