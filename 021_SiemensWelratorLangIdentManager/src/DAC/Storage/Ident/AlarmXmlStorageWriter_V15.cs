/*
 * Writes an alarm ident to XML. After the constant writer stores its part, an AD element is
 * appended with MID, the IdPath joined with ":", and IRID, the InstanceRefID.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class AlarmXmlStorageWriter_V15 : ConstantXmlStorageWriter_V15
	{
		protected AlarmXmlStorageWriter_V15()
		{
		}

		public override void StoreIdentData(IRequiredDataAndServicesForStore requirements)
		{
			base.StoreIdentData(requirements);
			TempAlarmData tempAlarmData = (TempAlarmData)requirements.IdentData;
			requirements.XmlWriter.WriteStartElement("AD");
			// The alarm reader turns MID back into a MemberID and uses "0" when the attribute is
			// absent.
			requirements.XmlWriter.WriteAttributeString("MID", tempAlarmData.IdPath.Join<uint>(":"));
			requirements.XmlWriter.WriteAttributeString("IRID", tempAlarmData.InstanceRefID.ToString());
			requirements.XmlWriter.WriteEndElement();
		}

		public static readonly AlarmXmlStorageWriter_V15 Instance = new AlarmXmlStorageWriter_V15();
	}
}
