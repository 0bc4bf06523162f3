/*
 * Extends the base transform with an AStoES that reads an IOamBlock and initialization data and
 * returns an Error.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform
{
	public interface ITransform : Siemens.Welrator.PlcLanguages.BlockLogic.Online.Transform.ITransform
	{
		Error AStoES(IOamBlock asObject, Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer);
	}
}
