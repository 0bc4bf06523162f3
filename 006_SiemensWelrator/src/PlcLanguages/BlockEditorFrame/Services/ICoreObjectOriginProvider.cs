/*
 * Public provider that maps an ICoreObject to a CoreObjectOrigin through a single GetOrigin call.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public interface ICoreObjectOriginProvider
    {
        CoreObjectOrigin GetOrigin(ICoreObject coreObject);
    }
}
