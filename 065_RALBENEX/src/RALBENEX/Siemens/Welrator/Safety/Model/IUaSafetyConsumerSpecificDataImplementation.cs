namespace RALBENEX.Siemens.Welrator.Safety.Model
{
	using global::Siemens.Automation.ObjectFrame;
	using global::Siemens.Automation.ObjectFrame.Private;
	using global::Siemens.Automation.ObjectFrame.Meta;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IUaSafetyConsumerSpecificDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IUaSafetyConsumerSpecificData
	{
		internal IUaSafetyConsumerSpecificDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
				base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(6319145)))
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
		public string ClientInterfaceId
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
		public string ClientInterfaceName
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
		public int GlobalNamespaceIndex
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
		public string ListDataNodeName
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
		public string NonSafetyMapping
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
		public string SafetyDataMapping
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
		public string SapiInputMapping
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
		public string SapiOutputMapping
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
	}
}
