/*
 * Holds three settable selector strategies, for wires, parts and references, so each can be
 * swapped on its own.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
    internal interface IPartsSelectorProvider
    {
        IWireSelectorStrategy WireSelector { get; set; }

        IPartSelectorStrategy PartSelector { get; set; }

        IReferenceSelectorStrategy ReferenceSelector { get; set; }
    }
}
