/*
 * Gives derived readers a helper that reads the block-access part of a stored ident from the BAD
 * element and combines it with the given TempSimaticStorageData.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class BlockAccessXmlStorageReader_V15 : WelratorStorageXmlStorageReader_V15
	{
		protected BlockAccessXmlStorageReader_V15()
		{
		}

		protected TempBlockAccessData LoadBlockAccessData(XmlReader reader, TempSimaticStorageData tssd)
		{
			if (reader.Name != "BAD")
			{
				throw new IdentStorageManagerException("BlockAccess: reader not on BAD element");
			}
			TempBlockAccessData result = new TempBlockAccessData(reader.ParseIntAttribute("BIRID", 0, false), tssd);
			// BIRID is read before the reader moves on, because the attribute indexer only sees
			// the element the reader is currently on.
			base.ReadToNextElement(reader);
			return result;
		}
	}
}
