/*
 * Public status sink with a bool toggle for the online state and a separate call, without
 * parameters, for new data.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public interface IProgramStatusUpdate
    {
        void SetOnlineStateActive(bool active);
        void SetOnlineStateNewData();
    }
}
