/*
 * Rebuilds an AufDBBlock ident from XML by running the inherited loaders in a fixed order on one
 * reader: ident data, operand data, type operand data, then DB block data. Each step takes the
 * previous step's result, so reordering them breaks the chain.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class AufDBBlockXmlStorageReader_V15 : DBBlockXmlStorageReader_V15
	{
		/// <summary>
		/// Private, so Instance is the only object of this class.
		/// </summary>
		private AufDBBlockXmlStorageReader_V15()
		{
		}

		public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
		{
			TempIdentData identData = base.LoadTempIdentData(requirements.XmlReader);
			TempOperandData operandData = base.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
			TempTypeOperandData tempOperandData = base.LoadTypeOperandData(requirements.XmlReader, operandData, requirements.FixedIndexLinkCollectionService);
			TempDBBlockData tempData = base.LoadTempDBBlockData(requirements.XmlReader, tempOperandData);
			return new AufDBBlock(tempData);
		}

		public static readonly AufDBBlockXmlStorageReader_V15 Instance = new AufDBBlockXmlStorageReader_V15();
	}
}
