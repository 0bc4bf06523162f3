/*
 * Adds the F-program's local data length to the SAE settings export and, on import, parses it back
 * and applies it through a settings command together with the CPU's failsafe info.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Utilities.Commands;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal class ClassicSaeSettingsHandler : SaeSettingsHandlerBase
    {
        protected override IEnumerable<Tuple<string, object>> GetAdditionalExportArguments(IFCpu fCpu)
        {
            yield return new Tuple<string, object>("LocalDataLength", fCpu.FProgramSettings.LocaldataLength);
        }

        protected override void OnImportSaeSetting(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root)
        {
            // LocalDataLength is not an optional name, so a missing element throws
            // InvalidOperationException; non-numeric text makes int.Parse throw FormatException.
            SettingsCommandExecution.ExecuteChangeLocalDataLengthCommand(commandProcessor, cpu,
                int.Parse(GetElementValue(root, "LocalDataLength")), BusinessLogicHelper.GetFailsafeInfo(fCpu));
        }
    }
}
