using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The static event raised when a block is deleted.
    /// </summary>
    [PublicUse]
    public delegate void BlockDeleted();
}
