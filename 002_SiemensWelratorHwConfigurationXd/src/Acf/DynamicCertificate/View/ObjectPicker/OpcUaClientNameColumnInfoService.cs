/*
 * Supplies the object picker's name column caption and tooltip, both from the ColumnNameId
 * resource. The caption is rebuilt on every read. The tooltip is created once, on first access,
 * and reused after that.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Hwcn.Basics.CsiInterop;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.ObjectPicker
{
	internal class OpcUaClientNameColumnInfoService : INameColumnInfo
	{
		private ToolTipInfo m_TooltipInfo;

		public MultiLanguageString Caption
		{
			get { return CreateResourceBased("ColumnNameId"); }
		}

		public ToolTipInfo ToolTipInfo
		{
			get
			{
				if (m_TooltipInfo == null)
				{
					m_TooltipInfo = new ToolTipInfo(Caption);
				}
				return m_TooltipInfo;
			}
		}

		private MultilingualText CreateResourceBased(string resourceId)
		{
			string resourceClassName = typeof (DynamicCertificateResources).FullName;
			string assemblyName = this.GetType().Assembly.GetName().Name;
			return MultilingualTextFactory.CreateResourceBased(resourceId, assemblyName, resourceClassName) as MultilingualText;
		}
	}
}
