/*
 * Describes one module of the Shs calculation: its instance name, template entries and entry
 * values, plus uint results. Calculate returns a uint, CalculatedModuleShs exposes a result
 * read-only, and CalculatedIntermediateShs can also be set from outside.
 */
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    internal interface IShsModule
    {
        string InstanceName { get; }
        IEnumerable<uint> EntryValues { get; }
        uint CalculatedModuleShs { get; }

        /// <summary>
        /// According to test specification containing intermediate steps results.
        /// </summary>
        uint CalculatedIntermediateShs { get; set; }

        IEnumerable<ShsEntry> ShsTemplateEntries { get; }
        uint Calculate();
    }
}
