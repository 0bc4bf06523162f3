/*
 * Resolves a software-target id to its data access, or gives null.
 */
namespace Siemens.Welrator.Lang.SwTarget.Core.DACPrivate
{
	internal interface ITargetDataAccessMapper
	{
        ITargetDataAccess TryGetDataAccess(byte[] swTargetId);
	}
}
