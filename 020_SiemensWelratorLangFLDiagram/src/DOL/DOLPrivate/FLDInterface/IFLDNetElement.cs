using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Interface für alle Elemente die mit einem Eintrag in FLDNet.Elements vorliegen.
    /// FLDNet.Elements ist dabei eine eindeutige Repräsentation aller Elemente des FLDNets.
    /// 
    /// Key wird zur Zeit verwendet, damit auf Elemente die durch FLDNet.Elements repräsentiert sind, 
    /// sicher über die Id zugegriffen werden kann.
    /// </summary>
    internal interface IFLDNetElement : IHasKey<Int32>
    {
        /// <summary>
        /// Each element belongs to exactly one net and is reachable there through its Int32 key
        /// from the Elements collection.
        /// </summary>
        IFLDNet Net
        {
            get;
        }

        /// <summary>
        /// Layer and ViewInfo are settable, so an element can be moved between layers or redrawn
        /// without changing its key.
        /// </summary>
        IFLDLayer Layer
        {
            get; set;
        }


        IFLDViewInfo ViewInfo
        {
            get; set;
        }
    }

}
