/*
 * Rebuilds an Alarm ident from XML by reading layers in sequence from one XmlReader: ident data,
 * operand data (parsed with the ImTypeStringSerializer), constant data, then the AD element. Each
 * result feeds the next load.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class AlarmXmlStorageReader_V15 : ConstantXmlStorageReader_V15
	{
		protected AlarmXmlStorageReader_V15()
		{
		}

		public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
		{
			TempIdentData identData = base.LoadTempIdentData(requirements.XmlReader);
			TempOperandData operandData = base.LoadTempOperandData(requirements.XmlReader, identData, requirements.ImTypeStringSerializer);
			TempConstantData tempConstData = base.LoadTempConstantData(requirements.XmlReader, operandData, requirements.ParseConstants);
			TempAlarmData tempData = this.LoadAlarmData(requirements.XmlReader, tempConstData);
			return new Alarm(tempData);
		}

		private TempAlarmData LoadAlarmData(XmlReader reader, TempConstantData tempConstData)
		{
			// The preceding loads must have left the reader positioned on the AD element;
			// otherwise an IdentStorageManagerException stops the load.
			if (reader.Name != "AD")
			{
				throw new IdentStorageManagerException("Alarm: reader not on AD element");
			}
			string value = reader["IRID"];
			string text = reader["MID"];
			// A missing MID attribute defaults to "0". A missing IRID becomes 0 through
			// Convert.ToInt32(null), and a non-numeric IRID throws FormatException.
			if (text == null)
			{
				text = "0";
			}
			MemberID idPath = new MemberID(text);
			TempAlarmData result = new TempAlarmData(idPath, Convert.ToInt32(value), tempConstData);
			return result;
		}

		public static readonly AlarmXmlStorageReader_V15 Instance = new AlarmXmlStorageReader_V15();
	}
}
