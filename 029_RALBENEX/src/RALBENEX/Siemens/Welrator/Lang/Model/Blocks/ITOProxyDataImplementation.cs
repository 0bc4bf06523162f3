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
	internal sealed class ITOProxyDataFactory : IAttributeSetFactory
	{
		public IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
		{
			return new ITOProxyDataImplementation(obj);
		}
	}

	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class ITOProxyDataImplementation : FixedAttributeSet, ITOProxyData
	{
		internal ITOProxyDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240544) {}
		public global::Siemens.Automation.ObjectFrame.CoreBlob Data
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
	}
}
