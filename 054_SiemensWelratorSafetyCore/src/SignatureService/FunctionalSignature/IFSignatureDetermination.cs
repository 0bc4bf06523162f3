/*
 * Declares disposable signature determination for a signature type group. It returns the F-program
 * element tree through an out parameter with a success flag, and checks whether an F-program's
 * tree is up to date.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
	/// <summary>
    /// Hilfsinterface für die Ermittlung der Signatur
    /// </summary>
    internal interface IFSignatureDetermination : IDisposable
    {
        bool DetermineSignature(FSignatureTypeGroup signatureGroup, out IFProgramFETree fProgramFeTree);
        bool IsTreeUpToDate(IFProgram fProgram);
    }
}
