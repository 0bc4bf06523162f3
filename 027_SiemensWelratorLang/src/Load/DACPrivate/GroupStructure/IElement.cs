/*
 * A group-structure leaf that is identified only by its OnlineID.
 */
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure
{
    internal interface IElement
    {
        OnlineID OnlineId { get; }
    }
}
