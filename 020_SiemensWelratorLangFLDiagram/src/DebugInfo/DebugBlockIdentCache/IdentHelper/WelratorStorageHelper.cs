using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
	/// <summary>
	/// Base for helpers of global (absolute) storage idents: writes and reads the same storage
	/// attributes as <see cref="SimaticStorageHelper"/> under the names its helpers call.
	/// </summary>
	internal abstract class WelratorStorageHelper : SimaticStorageHelper
	{
		public WelratorStorageHelper(IIdentManager identManager,
			IIdentDepository identDepository,
			IWorkingContext workingContext,
			IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
			: base(identManager, identDepository, workingContext, debugBlockIdentCache)
		{
		}

		/// <summary>Writes the IsByteBool attribute of the storage.</summary>
		protected void WriteWelratorStorageAttributes(XmlWriter xmlWriter, ISimaticStorage storage)
		{
			WriteSimaticStorageAttributes(xmlWriter, storage);
		}

		/// <summary>
		/// Reads the IsByteBool attribute; a missing attribute gives false and returns true, an
		/// unparsable one gives false and returns false.
		/// </summary>
		protected bool ReadWelratorStorageAttributes(XmlReader xmlReader, out bool isByteBool)
		{
			return ReadSimaticStorageAttributes(xmlReader, out isByteBool);
		}
	}
}
