/*
 * Declares a debug writer for signature code that can be switched on or off, with plain and
 * format-argument WriteLine overloads.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	internal interface IFSDebug
    {
        bool DebugOutputEnabled { get; set; }

        void WriteLine(string message);

        // ReSharper disable once VariadicAsParams
        void WriteLine(string message, params object[] args);
    }
}
