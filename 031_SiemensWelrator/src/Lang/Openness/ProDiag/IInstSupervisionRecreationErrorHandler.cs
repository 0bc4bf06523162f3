using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Openness.ProDiag
{
    /// <summary>
    /// The inst supervision recreation error handler, as its users call it.
    /// </summary>
    public interface IInstSupervisionRecreationErrorHandler
    {
        void MissingUniqueTypeSupervision(string typeName, string supervisedOperand, string supervisionName);

        void NonUniqueRecreationInfo(string instancePath, string supervisedOperand, string supervisionName);
    }
}
