/*
 * Reports whether editor write access is granted and creates an open-mode object.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

namespace Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure
{
    public interface IEditorAccessControl
    {
        bool IsWriteAccessGranted();
        IOpenMode CreateAcpMode();
    }
}
