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
	internal sealed class ISynchronousCycleEventDataImplementation : FixedAttributeSet, ISynchronousCycleEventData
	{
		internal ISynchronousCycleEventDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240540) {}
		public bool AutomaticMinimum
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeBool(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
		public UInt32 DataCycleFactor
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
		public UInt32 IOsystemNumber
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(2);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public UInt32 TCA_Start
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(3);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(3, value, true, true, true);
			}
		}
		public UInt32 TCA_Valid
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(4);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
			}
		}
	}
}
