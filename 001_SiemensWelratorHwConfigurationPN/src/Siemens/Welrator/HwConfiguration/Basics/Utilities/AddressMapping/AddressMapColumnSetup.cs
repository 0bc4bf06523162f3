namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The columns of an address mapping grid.
    /// </summary>
    public static class AddressMapColumnSetup
    {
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
