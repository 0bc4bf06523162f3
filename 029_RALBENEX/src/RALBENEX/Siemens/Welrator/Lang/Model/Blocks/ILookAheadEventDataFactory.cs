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
	internal sealed class ILookAheadEventDataFactory : IAttributeSetFactory
	{
		public IAttributeSet CreateAttributeSet(global::Siemens.Automation.ObjectFrame.ICoreObject obj)
		{
			return new ILookAheadEventDataImplementation(obj);
		}
	}

	[GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class ILookAheadEventDataImplementation : FixedAttributeSet, ILookAheadEventData
	{
		internal ILookAheadEventDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240542) {}
		public UInt16 ExecutedOnCore
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt16(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
		public UInt32 MaximumCycleLoad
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
