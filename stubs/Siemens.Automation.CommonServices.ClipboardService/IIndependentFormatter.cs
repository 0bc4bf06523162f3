// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IIndependentFormatter.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IIndependentFormatter
    {
        System.Collections.Generic.IEnumerable<IClipboardObject> GetClipboardObjects();

        /// <summary>The clipboard types of the objects the formatter holds.</summary>
        System.Collections.Generic.ICollection<IClipboardTypeDescriptor> ClipboardTypeDescriptors { get; }

        /// <summary>The object goes on the clipboard in the role.</summary>
        void Add(object clipboardObject, ClipboardObjectRoles role);

        /// <summary>The object goes on the clipboard in no role of its own (ClipboardObjectRoles.None).</summary>
        void Add(object clipboardObject);

        /// <summary>The object goes on the clipboard in the role, with what else the role needs (null for nothing).</summary>
        void Add(object clipboardObject, ClipboardObjectRoles role, object additionalData);

        /// <summary>The formatter writes into the data object until it is detached.</summary>
        void Attach(System.Windows.Forms.IDataObject dataObject);

        void Detach();

        /// <summary>Where the copied objects come from (the scope a paste resolves their references in).</summary>
        ScopePath SourceScopePath { get; set; }

        /// <summary>Read access to the objects the formatter holds, whichever version wrote them.</summary>
        IIndependentFormatterReadAccess GetVersionIndependentReadAccess();
    }
}
