using System;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter.Interface
{
    /// <summary>
    /// A MLC element for the TextLad exchange is e.g. a powerrail, wire, coil etc.
    /// </summary>
    internal interface IElementMlcIdGenerator
    {
        /// <summary>
        /// Returns id that is not all ready used in the exchanged text lad. 
        /// </summary>
        /// <returns>A string element MLC unique ID</returns>
        string GenerateMlcId();

    }
}
