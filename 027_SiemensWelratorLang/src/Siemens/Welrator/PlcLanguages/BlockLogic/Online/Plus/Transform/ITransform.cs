/*
 * Adds AStoES to the base transform; it builds from an IAsDataMapper with initialization data and
 * returns an Error, and unlike the upload ITransformer it takes no transformator argument.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Transform
{
	public interface ITransform : Siemens.Welrator.PlcLanguages.BlockLogic.Online.Transform.ITransform
	{
		Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer);
	}
}
