using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Creators are cached per block; disposing the database ends the cached creators.
    /// </summary>
    internal interface ICompileInterfaceDatabase : IDisposable
	{
		/// <summary>
		/// Creates or gets the current member creator for a block.
		/// </summary>
		ICompileInterfaceMemberCreatorInternal GetMemberCreator(IOfflineBlockBase block, ICompileInterfaceUpdateNumberData updateData);
	}
}
