/*
 * Declares an extension to call handling. IsAvailable checks a caller and callee pair, and
 * CreateSession returns a session with a Windows Forms Control plus handlers for instance name and
 * namespace changes. Process takes an untyped session data object.
 */
using Siemens.Automation.ObjectFrame;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface ICallHandlingExtension
    {
        bool IsAvailable(ICoreObject caller, ICoreObject callee);
        ICallHandlingExtensionSession CreateSession(ICoreObject caller, ICoreObject callee);
        void Process(object sessionData);
    }

    public interface ICallHandlingExtensionSession
    {
        Control Control { get; }
        void HandleInstanceNameChanged(string instanceName);
        void HandleInstanceNamespaceChanged(string instanceName);

        object GetData();
    }
}
