/*
 * Exposes four scalar values of an IFProgram by member name: its overall signature, an FCC value
 * computed with the injected signature service, a version packed into an integer, and a timeout in
 * milliseconds.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.SignatureService;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

    internal class ProgramValueSelector : ValueSelectorBase
    {
        private readonly IFProgram m_FProgram;
        private readonly IFailsafeSignatureService m_FailsafeSignatureService;

        public ProgramValueSelector(IFProgram fProgram, IFailsafeSignatureService failsafeSignatureService)
        {
            this.m_FProgram = fProgram ?? throw new ArgumentNullException(nameof(fProgram));
            this.m_FailsafeSignatureService = failsafeSignatureService ?? throw new ArgumentNullException(nameof(failsafeSignatureService));
        }

        protected override void Init()
        {
            this.Add("OverallSignature", () => this.GetOverallSignature());
            this.Add("FccValue", () => this.GetFccValue());
            this.Add("SafetyVersion", GetSafetyVersionIdToDispaly);
            this.Add("SafetyModeMonitoringTime", GetDisabledSafetyModeDeactivationTimeOutInMilliSeconds);
        }

        private long GetDisabledSafetyModeDeactivationTimeOutInMilliSeconds()
        {
            // Without F-program settings the timeout counts as 0 minutes.
            var minutes = this.m_FProgram.FCpu.HasFProgramSettings ? this.m_FProgram.FCpu.FProgramSettings.SafetyModeDeactivationTimeOut : 0;
            // Minutes to milliseconds: 5 gives 300000; the long literal keeps the product 64-bit.
            return 60000L * minutes;
        }

        private long GetSafetyVersionIdToDispaly()
        {
            // Pads each version part to two digits, joins them and reads the string as
            // hexadecimal: version text 2.1 gives "0201", which is 0x201 = 513. A part above 99
            // adds three digits, and more than four parts exceed eight hex digits and overflow
            // Int32.
            return Int32.Parse(GetVersionNumbers().Select(t => t.ToString("00")).Aggregate((x, y) => x + y), NumberStyles.HexNumber);
        }

        private IEnumerable<int> GetVersionNumbers()
        {
            return this.m_FProgram
                .SafetyVersion
                .ToString()
                .Split(new char[] { '.' }).Select(t => int.Parse(t));
        }

        private long GetOverallSignature()
        {
            return this.m_FProgram.OverallSignature;
        }

        private long GetFccValue()
        {
            return this.m_FProgram.CalculateFccValue(this.m_FailsafeSignatureService);
        }
    }
}
