/*
 * Debug output sink with plain and format-argument WriteLine overloads and a switch that enables
 * output.
 */
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    interface IFSDebug
    {
        void WriteLine(string message);
        void WriteLine(string message, params object[] args);
        bool DebugOutputEnabled { get; set; }
    }
}
