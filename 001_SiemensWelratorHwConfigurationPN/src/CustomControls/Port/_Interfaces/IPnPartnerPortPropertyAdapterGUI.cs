/*
 * Declares partner-port queries for the UI: whether an untyped selection may be chosen, whether
 * the value is empty, and the ProgrammablePeerGUIPort in use.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port._Interfaces
{
    public interface IPnPartnerPortPropertyAdapterGUI
    {
        bool IsSelectable(object selectedObject);
        ProgrammablePeerGUIPort ProgrammablePeerGUIPort { get; }

        bool IsEmptyValue();
    }
}
