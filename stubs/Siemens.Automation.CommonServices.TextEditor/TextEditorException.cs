// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor class TextEditorException, the
// error a text editor throws when a service it needs (e.g. a language's editor support) is not to be had.
namespace Siemens.Automation.CommonServices.TextEditor
{
    [System.Serializable]
    public class TextEditorException : System.Exception
    {
        public TextEditorException(string message) : base(message)
        {
        }
    }
}
