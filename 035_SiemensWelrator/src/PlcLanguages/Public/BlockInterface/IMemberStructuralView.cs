using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    ///   Structural view of a block interface: shows the view elements (overlay members, hidden members, ...)
    ///   that a data view filters out. You can get an IMemberStructuralView via IMemberView.CreateStructuralView().
    /// </summary>
    [PublicUse]
    public interface IMemberStructuralView : IMemberView
    {
    }
}
