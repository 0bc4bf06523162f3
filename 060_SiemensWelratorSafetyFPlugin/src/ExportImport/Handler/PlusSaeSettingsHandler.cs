/*
 * Adds three Plus F-program flags to the SAE settings export and applies them on import through
 * settings commands. All three element names are in the base class's optional set and are read
 * with GetElementBoolValue, so a missing or empty element imports as false instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Utilities.Commands;

namespace Siemens.Welrator.Safety.FPlugin.ExportImport.Handler
{
    internal class PlusSaeSettingsHandler : SaeSettingsHandlerBase
    {
        protected override IEnumerable<Tuple<string, object>> GetAdditionalExportArguments(IFCpu fCpu)
        {
            // XElement writes a bool as "true" or "false", which bool.Parse in GetElementBoolValue
            // reads back.
            yield return new Tuple<string, object>("ConsistentUploadEnabled", fCpu.FProgramSettings.ConsistentUploadEnabled);
            yield return new Tuple<string, object>("CreationOfDriverIdbWithoutPrefixEnabled", fCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled);
            yield return new Tuple<string, object>("VariableCommunicationEnabled", fCpu.FProgramSettings.VariableCommunicationEnabled);
        }

        protected override void OnImportSaeSetting(IFCpu fCpu, ICoreObject cpu, ICommandProcessor commandProcessor, XElement root)
        {
            // Consistent upload is applied only when the CPU supports it; otherwise the exported
            // value is ignored and the current setting is left as it is.
            if (fCpu.IsConsistentUploadSupported)
            {
                SettingsCommandExecution.ExecuteChangeEnableConsistentUpload(commandProcessor,
                                                                             cpu,
                                                                             GetElementBoolValue(root,
                                                                                                 "ConsistentUploadEnabled"));
            }

            // These two are always applied, so a file without the element switches the setting
            // off.
            SettingsCommandExecution.ExecuteChangeCreateDriverIdbsWithoutPrefix(commandProcessor, cpu,
                GetElementBoolValue(root, "CreationOfDriverIdbWithoutPrefixEnabled"));
            SettingsCommandExecution.ExecuteChangeEnableVariableCommunication(commandProcessor, cpu,
                GetElementBoolValue(root, "VariableCommunicationEnabled"));
        }
    }
}
