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
	internal sealed class VelvoTroHeaderDataImplementation : FixedAttributeSet, VelvoTroHeaderData
	{
		internal VelvoTroHeaderDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject): base(myCoreObject, (AttributeSetId)2240521) {}
		public string HeaderAuthor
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
		public string HeaderFamily
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(1);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
		public string HeaderName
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
		public string HeaderVersion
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
		// The time stamps the PLC languages name (attributes after the header's four).
		public System.DateTime CodeModified
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeDateTime(4);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
			}
		}
		public System.DateTime InterfaceModified
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeDateTime(5);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
			}
		}
		public System.DateTime LoadRelevantModified
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeDateTime(6);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
			}
		}
	}
}
