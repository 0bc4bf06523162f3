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
	internal sealed class ILoadableSourceDataImplementation : FixedAttributeSet, ILoadableSourceData
	{
		internal ILoadableSourceDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240518) {}
		public global::Siemens.Welrator.Lang.Model.Blocks.LoadableSourceUsage Usage
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return (global::Siemens.Welrator.Lang.Model.Blocks.LoadableSourceUsage)this.ProtectedGetAttributeEnumInt32(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
	}
}
