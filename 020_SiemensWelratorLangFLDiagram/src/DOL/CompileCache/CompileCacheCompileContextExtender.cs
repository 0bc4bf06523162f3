/*
 * Returns the network cache kept as a service for a compile unit in its parent's compile context,
 * creating and registering one on first request so later calls reuse it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache
{
	using System;

	using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface.BlockLogic;

	internal static class CompileCacheCompileContextExtender
	{
		public static IFLDCompileCacheForNetwork GetNetworkCache(this ICompileUnit compileUnit)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException(nameof(compileUnit));
			}

			IFLDCompileCacheForNetwork result = null;
			var parent = compileUnit.Parent;
			// With no parent there is no compile context, so the result stays null.
			ICompileContext compileContext = parent == null ? null : InternalUtilities.GetLanguageService<ICompileContext>(parent);
			if (compileContext != null)
			{
				result = compileContext.GetService<IFLDCompileCacheForNetwork>(compileUnit);
				if (result == null)
				{
					// Units in a non-FLD language get null, and nothing is registered.
					if (!ProgrammingLanguageFLDExtension.IsAnyFLD(compileUnit.ProgrammingLanguage))
					{
						return null;
					}

					result = new FLDCompileCacheForNetwork(compileUnit);
					compileContext.AddService(compileUnit, result);
				}
			}

			return result;
		}
	}
}
