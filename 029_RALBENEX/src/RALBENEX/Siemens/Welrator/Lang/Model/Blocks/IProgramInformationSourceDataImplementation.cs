using System;
using System.Security;
using System.Security.Permissions;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;

namespace RALBENEX.Siemens.Welrator.Lang.Model.Blocks
{
	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IProgramInformationSourceDataImplementation : FixedAttributeSet, IProgramInformationSourceData
	{
		internal IProgramInformationSourceDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240538) {}
		public global::Siemens.Automation.ObjectFrame.CoreXmlBlob ElementTaskCardSettings
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)this.ProtectedGetAttribute(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreXmlBlob ElementTaskCardSettingsCurrent
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)this.ProtectedGetAttribute(1);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
		public DateTime LastTaskCardSettingsModification
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeDateTime(2);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreXmlBlob LibraryTaskCardSettings
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)this.ProtectedGetAttribute(3);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreXmlBlob LibraryTaskCardSettingsCurrent
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreXmlBlob)this.ProtectedGetAttribute(4);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
			}
		}
	}
}
