/*
 * Declares a connection's name, whether it is a numbered part connection, and the part's nullable
 * UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Algorithm.Interface
{
	internal interface IConCREFPinNumberToPinNameAlgo
	{
		string ConnectionName { get; }
		bool IsNumberedPartConnection { get; }
		int? PartUId { get; }
	}
}
