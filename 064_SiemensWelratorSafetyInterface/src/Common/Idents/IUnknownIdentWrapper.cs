namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	/// <summary>
	/// The wrapper of an ident that matches no specific kind (UnknownIdentWrapper); callers read its IecplIdent.
	/// </summary>
	public interface IUnknownIdentWrapper : IIdentWrapper
	{
	}
}
