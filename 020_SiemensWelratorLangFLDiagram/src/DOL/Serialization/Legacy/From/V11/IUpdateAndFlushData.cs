/*
 * Runs the combined update-and-flush step and reports success as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    internal interface IUpdateAndFlushData
	{
		bool UpdateAndFlushData();
	}
}
