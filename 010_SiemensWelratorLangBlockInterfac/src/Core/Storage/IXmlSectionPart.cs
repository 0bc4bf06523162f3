namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The storage part of one interface section (Input, Output, Static ...), below its section line.
    /// </summary>
    internal interface IXmlSectionPart : IXmlStructurePart
    {
    }
}
