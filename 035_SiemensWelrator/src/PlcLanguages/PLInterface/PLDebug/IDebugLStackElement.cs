namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugLStackElement
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		BlockClass BlockType
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		int BlockNumber
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		int Offset
		{
			// BlockType, BlockNumber and Offset are all get-only, so an element cannot be pointed
			// elsewhere. Locals are read through GetValue with an IInterfaceAccess.
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="localVariable"></param>
		/// <returns></returns>
		IDebugValue GetValue(IInterfaceAccess localVariable);
	}
}
