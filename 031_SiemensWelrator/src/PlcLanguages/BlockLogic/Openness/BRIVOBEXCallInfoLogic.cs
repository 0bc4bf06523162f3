using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	/// <summary>
	/// Export/Import class
	/// </summary>
	internal class BRIVOBEXCallInfoLogic : ICalculateInterface
	{
		/// <summary>
		/// The opns argument must be a CallInfoOpns, or the cast throws.
		/// </summary>
		public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			StructuredOpnsClass.Export("CallInfo", null, xmlWriter, flags, (CallInfoOpns)opns);
		}

		/// <summary>
		/// Import only BRIVOBEX case
		/// </summary>
		/// <param name="xmlReader"></param>
		public void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
		{
			// Rejects the case where both arguments are the same object, including both being
			// null.
			if ((object)xmlReader == (object)opns)
			{
				throw new System.ArgumentNullException(nameof(opns));
			}

			if (xmlReader == null)
			{
				throw new System.ArgumentNullException(nameof(xmlReader));
			}

			// BRIVOBEX is refused outright; for any other language this method returns without reading
			// anything.
			if (language == ProgrammingLanguage.BRIVOBEX)
			{
				throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
			}
		}
	}
}
