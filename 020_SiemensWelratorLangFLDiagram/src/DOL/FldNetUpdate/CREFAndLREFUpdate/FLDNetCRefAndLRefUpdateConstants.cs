/*
 * Two plain enums for net updates: ConnectionState tells what sits on a connection, and
 * DeletedParameterAction what to do with a deleted parameter; each starts with an undefined member
 * at zero.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate
{
	internal enum ConnectionState
	{
		Undef,
		NoConnection,
		NotConnected,
		ConnectionExistsButNoWire,
		OnlyWireAndReferenceNoIdent,
		OnlyWireAndReferenceWithIdent,
		OnlyOneNegatedCoil,
		OnlyOneCoil,
		OnlyOneContact,
		OnlyOneNegatedContact,
		More,
		Powerline,
		ContactNormalAndShortWire,
		ContactNegatedAndShortWire,
		CoilNormalAndShortWire,
		CoilNegatedAndShortWire
	}

	internal enum DeletedParameterAction
	{
		undef,
		Delete,
		Open,
		Error
	}
}
