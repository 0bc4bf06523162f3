namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12
{
    internal interface IFlushDataV12
    {
        /// <summary>
        /// Method that handles the Flush process that is return by the XML reader factory method.
        /// </summary>
        /// <returns></returns>
        bool Flush();
    }
}
