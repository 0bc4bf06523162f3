namespace Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes
{
    /// <summary>
    /// Takes the life times of a block's slots.
    /// </summary>
    public interface IExchanger
    {
        void Slot(Kind kind, Location location, uint slotNumber);
        void AddressRange(Kind kind, Location location, uint slotNumber, uint firstCodeAddress, uint lastCodeAddress);
    }
}
