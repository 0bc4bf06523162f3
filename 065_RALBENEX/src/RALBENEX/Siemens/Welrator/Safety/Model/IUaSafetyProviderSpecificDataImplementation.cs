namespace RALBENEX.Siemens.Welrator.Safety.Model
{
	using global::Siemens.Automation.ObjectFrame;
	using global::Siemens.Automation.ObjectFrame.Private;
	using global::Siemens.Automation.ObjectFrame.Meta;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IUaSafetyProviderSpecificDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IUaSafetyProviderSpecificData
	{
		internal IUaSafetyProviderSpecificDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
				base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(6319122)))
		{
		}
		public string BaseIdMapping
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
		public int GlobalNamespaceIndex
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
		public string InputSignalsMapping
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
		public int LocalNamespaceIndex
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
		public string NonSafetyDataMapping
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(4);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
			}
		}
		public string OutputSignalsMapping
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(5);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
			}
		}
		public string ProviderIdMapping
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(6);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
			}
		}
		public string SafetyDataMapping
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(7);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
			}
		}
		public string ServerInterfaceId
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(8);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
			}
		}
		public string ServerInterfaceName
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(9);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
			}
		}
	}
}
