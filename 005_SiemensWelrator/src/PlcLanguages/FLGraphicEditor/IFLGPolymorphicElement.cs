/*
 * Joins dynamic and internal box contracts, adding a version Guid and EN/ENO use flags.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    public interface IFLGPolymorphicElement : IFLGDynamicBox, IFLGBoxInternal
    {
        Guid VersionGuid { get; }
        bool UseENO { get; }
        bool UseEN { get; }
    }
}
