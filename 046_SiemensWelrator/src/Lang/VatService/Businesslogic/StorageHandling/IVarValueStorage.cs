using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var value storage, as its users call it.
    /// </summary>
    public interface IVarValueStorage
    {
        bool HasCheckedCollision { get; set; }
        bool Dirty { get; }
        bool IsEmpty { get; }
        int UId { get; }
        VatJob Job { get; }
        string TriggerName { get; set; }
        bool CheckedIntention { get; set; }
        int RefId { get; set; }
        string InputString { get; set; }
    }
}
