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
	internal sealed class ILoadablePlusCodeBlockDataImplementation : FixedAttributeSet, ILoadablePlusCodeBlockData
	{
		internal ILoadablePlusCodeBlockDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240525) {}
		public global::Siemens.Automation.ObjectFrame.CoreBlob BindingMac
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
		public int BlockNameOffset
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt32(1);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob CalleeListData
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(2);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public int LocalNenaDataLength
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt32(3);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob OpenImmediateData
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(4);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob OwnSignatureData
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(5);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
			}
		}
		public long PenaltyBytes
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt64(6);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
			}
		}
		public UInt64 UnencryptedCodeBinaryLength
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt64(7);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
			}
		}
	}
}
