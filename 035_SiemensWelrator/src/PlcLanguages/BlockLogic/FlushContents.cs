/*
 * Handler signature that takes no arguments and returns nothing.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public delegate void FlushContents();
}
