using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Infrastructure.DOLExternal.Parser
{
    /// <summary>
    /// Factory for creating parser components for brivobex and iecpl
    /// </summary>
    [PublicUse]
    public interface IParserFactory
	{
		/// <summary>
		/// Create InitInfo
		/// </summary>
		/// <returns>Initinfo</returns>
		IInitInfo CreateInitInfo();
	}
}
