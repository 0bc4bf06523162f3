/*
 * A stored watch-table line as the var line collection storage holds it: the operand reference and
 * the address and tag strings shown for it, its display format, comment and mute flag, and two
 * value storages, one for the monitored value and one for the value the user enters.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var line storage, as its users call it.
    /// </summary>
    public interface IVarLineStorage
    {
        int RefId { get; set; }
        string DisplayAddressString { get; set; }
        string DisplayTagString { get; set; }
        /// <summary>
        /// The line's position in its collection comes from IVarLineCollectionStorage.IndexOf(int
        /// uid), which gives -1 for a UId no line has.
        /// </summary>
        int UId { get; }
        bool IsPersistent { get; }
        bool Dirty { get; }
        bool IsEmpty { get; }
        bool IsCommentLine { get; set; }
        Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format Format { get; set; }
        bool Mute { get; set; }
        IVarValueStorage MonitorValueStorage { get; }
        IVarValueStorage UserValueStorage { get; }
        ICoreTextDataAccess Comment { get; set; }
        ICoreObject GetCommentCategory();
        ICoreObject GetParent();
        IVarLineStorageNotifications Notifications { get; }
        void ForceCreationOfUnderlayingObjects();
        bool IsDeleted { get; }
        ICoreContext Context { get; }
    }
}
