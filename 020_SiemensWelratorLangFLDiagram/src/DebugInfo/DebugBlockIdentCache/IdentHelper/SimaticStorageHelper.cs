/*
 * Base for ident helpers whose idents are SIMATIC storage. It adds writing and reading of the
 * IsByteBool attribute on top of IdentHelperBase. Derived helpers call the write method while the
 * element's attributes are being written and the read method while parsing them.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
	internal abstract class SimaticStorageHelper : IdentHelperBase
	{
		private const string xmlIsByteBool = "IsByteBool";

		public SimaticStorageHelper(IIdentManager identManager,
			IIdentDepository identDepository,
			IWorkingContext workingContext,
			IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
			: base(identManager, identDepository, workingContext, debugBlockIdentCache)
		{
		}

		protected void WriteSimaticStorageAttributes(XmlWriter xmlWriter, ISimaticStorage simaticStorage)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (simaticStorage == null)
			{
				throw new ArgumentNullException("simaticStorage");
			}

			// bool.ToString writes "True" or "False", which bool.TryParse accepts
			// case-insensitively.
			xmlWriter.WriteAttributeString(xmlIsByteBool, simaticStorage.IsByteBool.ToString());
		}

		protected bool ReadSimaticStorageAttributes(XmlReader xmlReader, out bool isByteBool)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			// The default means a missing or empty attribute yields false and a true return.
			isByteBool = false;

			var isByteBoolString = xmlReader.GetAttribute(xmlIsByteBool);
			if (!string.IsNullOrEmpty(isByteBoolString))
			{
				// An unparsable value, such as "yes", resets the output to false and reports
				// failure through the return value.
				if (!bool.TryParse(isByteBoolString, out isByteBool))
				{
					isByteBool = false;
					return false;
				}
			}

			return true;
		}
	}
}
