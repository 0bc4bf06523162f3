using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for changing namespace of lib according to the library preperties.
    /// </summary>
    [PublicUse]
    public interface ILibXmlAdjusting
    {
        /// <summary>
        /// Adjust the libxml Namespace of the compiletimeblock model.
        /// </summary>
        /// <param name="libXml">The whole lib model.</param>
        /// <param name="involvedBlocks">All version objects.</param>
        /// <returns>The new libModel.</returns>
        CoreXmlBlob AdjustLibXml(CoreXmlBlob libXml, IEnumerable<ICoreObject> involvedBlocks);
    }
}
