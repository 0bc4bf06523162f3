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
	internal sealed class IProgramInformationResultDataImplementation : FixedAttributeSet, IProgramInformationResultData
	{
		internal IProgramInformationResultDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240539) {}
		public long HWCNChecksum
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt64(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
		public DateTime LastMakeRun
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeDateTime(1);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
		public string LastProjectLanguage
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(2);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public string MDD
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(3);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
			}
		}
		public long ProgramChecksum
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt64(4);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
			}
		}
	}
}
