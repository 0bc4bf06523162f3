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
	internal sealed class IOBInfoDataImplementation : FixedAttributeSet, IOBInfoData
	{
		internal IOBInfoDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240524) {}
		public string OBInterfaceType
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
		public UInt32 PIP
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(1);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
	}
}
