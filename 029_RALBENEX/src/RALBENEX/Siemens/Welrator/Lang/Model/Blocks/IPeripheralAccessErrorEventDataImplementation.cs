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
	internal sealed class IPeripheralAccessErrorEventDataImplementation : FixedAttributeSet, IPeripheralAccessErrorEventData
	{
		internal IPeripheralAccessErrorEventDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240537) {}
		public int AccessErrorMode
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt32(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
	}
}
