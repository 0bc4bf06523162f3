// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardService:
// the program's clipboard.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardService
    {
        IFormatterCache ClipboardData { get; }

        void SetClipboardData(IFormatterCache data);

        /// <summary>The formatter of that type that the data object carries (the program's clipboard data when it
        /// carries none); null when there is none.</summary>
        object GetReadOnlyFormatter(System.Type formatterType, System.Windows.Forms.IDataObject dataObject);

        /// <summary>The data on the clipboard, to be asked for by its type.</summary>
        System.Windows.Forms.IDataObject GetClipboardData();

        /// <summary>The clipboard's formatter of the type to write into (the clipboard's data made on first use).</summary>
        object GetWritableFormatter(System.Type formatterType);

        /// <summary>The target that takes drag, drop and paste where no other target does.</summary>
        IClipboardTarget DefaultClipboardTarget { get; }

        /// <summary>Whether the data object came from elsewhere than this program's clipboard data (its objects can't be resolved).</summary>
        bool IsRemoteDataObject(System.Windows.Forms.IDataObject dataObject);

        /// <summary>Empties the program's clipboard data.</summary>
        void ClearClipboard();

        /// <summary>The target a copy command goes to where it names none.</summary>
        Siemens.Automation.CommonServices.ICommandTarget CopyDefaultCommandTarget { get; }

        /// <summary>The target a paste command goes to where it names none.</summary>
        Siemens.Automation.CommonServices.ICommandTarget PasteDefaultCommandTarget { get; }
    }
}
