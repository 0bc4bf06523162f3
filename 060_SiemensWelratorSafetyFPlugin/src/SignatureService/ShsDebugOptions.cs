/*
 * Appends a readable trace of one SHS calculation to ShsActualLog.txt in the current user's temp
 * folder, and does so only while the ShsDebugView developer setting is active. DumpLogFile checks
 * that setting through the IFailsafeDevSetting service registered in OnPostAttach. ShsDebugDump
 * then writes the start value, one block per module through DebugOutputShsModule, and finally the
 * actual and expected values of the given CPU. Each call adds to the end of the file instead of
 * replacing it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature;
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.StaticInterface;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Siemens.Welrator.Safety.FPlugin.SignatureService
{
    internal class ShsDebugOptions : AbstractDlc, IShsDebugOptions
    {

        #region Properties

        private ShsDebugOptions()
        {

        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The base attach runs first, and only then is the developer-setting dependency
        /// registered, which DumpLogFile later resolves.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        public void DumpLogFile(IEnumerable<IShsModule> shsModules, uint safetyHardwareSignatureActual, uint shsStartValue, IFCpu fCpu)
        {
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.ShsDebugView))
            {
                ShsDebugDump(shsModules, safetyHardwareSignatureActual, shsStartValue, fCpu);
            }
        }

        private void ShsDebugDump(IEnumerable<IShsModule> shsModules, uint safetyHardwareSignatureActual, uint shsStartValue, IFCpu fCpu)
        {
            // The true argument opens the file for appending, so repeated calculations pile up in
            // one log. GetTempPath ends with a separator, so plain concatenation gives a valid
            // path.
            using (StreamWriter debugWriter = new StreamWriter(Path.GetTempPath() + "ShsActualLog.txt", true, Encoding.UTF8))
            {
                debugWriter.WriteLine();
                debugWriter.WriteLine("Calculate SHS Actual of {0}", fCpu.Name);
                debugWriter.WriteLine();
                debugWriter.WriteLine("Current SHS Actual 0x{0:X8}", shsStartValue);
                debugWriter.WriteLine();
                // Modules are written in the order the sequence yields them, so the per-module
                // running values read top to bottom from the start value to the final one.
                foreach (IShsModule shsModule in shsModules)
                {
                    DebugOutputShsModule(debugWriter, shsModule);
                }
                debugWriter.WriteLine("Final SHS Actual 0x{0:X8}", safetyHardwareSignatureActual);
                debugWriter.WriteLine();
                debugWriter.WriteLine("      SHS Expected 0x{0:X8}", fCpu.SystemHardwareSignatureExpected);
                debugWriter.WriteLine();

                debugWriter.Flush();
            }
        }

        private void DebugOutputShsModule(StreamWriter debugWriter, IShsModule shsModule)
        {
            debugWriter.WriteLine("Module Instance {0}", shsModule.InstanceName);
            debugWriter.WriteLine();
            // Template entries and entry values are walked in lockstep, and the n-th value is
            // printed against the n-th entry, so both sequences must share order and length.
            using (IEnumerator<uint> valuesEnumerator = shsModule.EntryValues.GetEnumerator())
            {
                foreach (ShsEntry entry in shsModule.ShsTemplateEntries)
                {
                    valuesEnumerator.MoveNext();
                    // DataWidthInShs is compared with byte sizes. Width 4 prints eight hex digits
                    // and width 2 prints four; for example, 0x1234 at width 2 shows the name
                    // padded to 20 characters, then 0x1234.
                    if (entry.DataWidthInShs == sizeof(uint))
                    {
                        debugWriter.WriteLine("{0,-20}0x{1:X8}", entry.RepresentationName, valuesEnumerator.Current);
                    }
                    else if (entry.DataWidthInShs == sizeof(ushort))
                    {
                        debugWriter.WriteLine("{0,-20}0x{1:X4}", entry.RepresentationName, valuesEnumerator.Current);
                    }
                    else
                    {
                        // Its value was still consumed above, so later entries stay paired with
                        // their own values.
                        debugWriter.WriteLine("{0} has invalid entry width {1}.", entry.RepresentationName, entry.DataWidthInShs);
                    }
                }
            }
            debugWriter.WriteLine("Calculated module SHS 0x{0:X8}", shsModule.CalculatedModuleShs);
            debugWriter.WriteLine();
            debugWriter.WriteLine("Current SHS Actual 0x{0:X8}", shsModule.CalculatedIntermediateShs);
            debugWriter.WriteLine();
        }

        #endregion Methods
    }
}
