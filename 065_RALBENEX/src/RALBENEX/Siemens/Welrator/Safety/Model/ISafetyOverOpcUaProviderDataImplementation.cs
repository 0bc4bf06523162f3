namespace RALBENEX.Siemens.Welrator.Safety.Model
{
	using global::Siemens.Automation.ObjectFrame;
	using global::Siemens.Automation.ObjectFrame.Private;
	using global::Siemens.Automation.ObjectFrame.Meta;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class ISafetyOverOpcUaProviderDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.ISafetyOverOpcUaProviderData
	{
		internal ISafetyOverOpcUaProviderDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
				base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(6319105)))
		{
		}
		public System.Guid BaseId
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeGuid(0);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(0, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob DataStatus
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(1)));
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob GenericNodeId
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(2)));
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public string InterfaceId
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
		public string InterfaceName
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
		public string Mapping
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
		public string Namespace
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
		public uint ProviderDelay
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(7);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
			}
		}
		public ulong ProviderId
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt64(8);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob StructuredDataType
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(9)));
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
			}
		}
	}
}
