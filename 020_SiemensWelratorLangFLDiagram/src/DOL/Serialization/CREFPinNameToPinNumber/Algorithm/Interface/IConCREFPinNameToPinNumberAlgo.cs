/*
 * Declares a connection's name, whether it belongs to a part, and that part's nullable UId.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface
{
	internal interface IConCREFPinNameToPinNumberAlgo
	{
		string ConnectionName { get; }
		bool IsPartConnection { get; }
		int? PartUId { get; }
	}
}
