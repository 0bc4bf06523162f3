using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Interface
{
    /// <summary>
    /// Gives an update step the ident manager and, for each part UID, the pin names that carry a
    /// wire, so it can decide on EN/ENO visibility.
    /// </summary>
    internal interface INetworkInfo
    {
        /// <summary>
        /// Gets the ident manager.
        /// </summary>
        /// <value>The ident manager.</value>
        IIdentManager IdentManager { get; }

        /// <summary>
        /// Get the parameters of part.
        /// </summary>
        /// <param name="uId">The part UID.</param>
        /// <returns>List of <see cref="string" /> containing the pin names.</returns>
        IEnumerable<string> GetConnectedParametersOfPart(int uId);
    }
}
