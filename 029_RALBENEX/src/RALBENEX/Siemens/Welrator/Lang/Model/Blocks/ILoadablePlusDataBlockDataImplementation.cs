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
	internal sealed class ILoadablePlusDataBlockDataImplementation : FixedAttributeSet, ILoadablePlusDataBlockData
	{
		internal ILoadablePlusDataBlockDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240526) {}
		public global::Siemens.Automation.ObjectFrame.CoreBlob ClassicBuffer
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
		public global::Siemens.Automation.ObjectFrame.CoreBlob RetainBuffer
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(1);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
		public long RetainMemoryRequired
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt64(2);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob VolatileBuffer
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Automation.ObjectFrame.CoreBlob)this.ProtectedGetAttribute(3);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
			}
		}
	}
}
