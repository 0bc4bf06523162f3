/*
 * Flush step for the legacy V11 XML reader; returns whether it succeeded.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    internal interface IFlushDataV11
	{
		bool Flush();
	}
}
