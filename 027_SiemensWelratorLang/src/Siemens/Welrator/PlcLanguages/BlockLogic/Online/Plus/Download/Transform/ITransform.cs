/*
 * Adds EStoAS to the base transform; it maps a core object onto an IAsDataMapper and returns an
 * Error.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Download.Transform
{
	public interface ITransform : Siemens.Welrator.PlcLanguages.BlockLogic.Online.Transform.ITransform
	{
		Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject);
	}
}
