using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface
{
    /// <summary>
    /// Source of wire numbers for the rung text.
    /// </summary>
    internal interface IWireIdProvider
    {
        /// <summary>
        /// Always returns a consecutive number starting from 1.
        /// </summary>
        int GetNextId();
    }
}
