/*
 * Contract for wiping a single F runtime group, passed in as an IFRuntimegroup.
 */
namespace Siemens.Welrator.Safety.Core
{
    using System.ComponentModel.Design;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.ManualChange.SafetyDocumentatorDelta;
    using Delta = Siemens.Welrator.Safety.Interface.ManualChange.SafetyDocumentatorDelta.Delta;

    internal interface IRuntimegroupWipe
    {
        void Wipe(IFRuntimegroup runtimeGroup);
    }
}
