/*
 * Declares the base contract for editor objects, a settable integer UID.
 */
namespace Siemens.Welrator.PlcLanguages.StatementTextEditor {
    public interface ISTXObject {
        int UID { get; set; }
    }
}
