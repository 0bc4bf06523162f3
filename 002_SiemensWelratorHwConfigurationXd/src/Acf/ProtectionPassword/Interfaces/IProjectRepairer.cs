/*
 * Declares a project repairer with one Repair method that takes no arguments and returns nothing.
 */
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "For feature skeleton")]
    internal interface IProjectRepairer
    {
        void Repair();
    }
}
