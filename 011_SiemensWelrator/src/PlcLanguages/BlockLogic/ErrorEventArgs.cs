/*
 * Holds an error identifier and its parameters, which TypeDetailsClass.OnAddError passes to
 * AddError handlers.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class ErrorEventArgs
    {
        public string ErrorId;
        public object[] Parameters;
    }
}
