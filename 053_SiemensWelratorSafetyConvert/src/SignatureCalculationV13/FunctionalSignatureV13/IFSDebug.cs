/*
 * Switchable sink for debug messages, with plain and formatted write methods.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal interface IFSDebug
    {
        bool DebugOutputEnabled { get; set; }

        void WriteLine(string message);

        void WriteLine(string message, params object[] args);
    }
}
