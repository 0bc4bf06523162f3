/*
 * Carries a compile unit together with its network XML and network debug info strings as a value
 * type; the constructor only stores the three values.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator
{
	internal struct SetIfrOfCompileUnit
	{
		internal ICompileUnit CompileUnit;
		internal string NetworkXml;
		internal string NetworkDebugInfo;

		public SetIfrOfCompileUnit(ICompileUnit compileUnit, string networkXml, string networkDebugInfo)
		{
			this.CompileUnit = compileUnit;
			this.NetworkXml = networkXml;
			this.NetworkDebugInfo = networkDebugInfo;
		}

	}
}
