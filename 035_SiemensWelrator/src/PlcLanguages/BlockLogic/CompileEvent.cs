/*
 * Handler signature that receives one LanguageEventArgs from the PLInterface namespace.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public delegate void CompileEvent(Siemens.Welrator.PlcLanguages.PLInterface.LanguageEventArgs e);
}
