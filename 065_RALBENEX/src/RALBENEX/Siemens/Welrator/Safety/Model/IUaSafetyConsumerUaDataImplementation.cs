namespace RALBENEX.Siemens.Welrator.Safety.Model
{
	using global::Siemens.Automation.ObjectFrame;
	using global::Siemens.Automation.ObjectFrame.Private;
	using global::Siemens.Automation.ObjectFrame.Meta;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IUaSafetyConsumerUaDataImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IUaSafetyConsumerUaData
	{
		internal IUaSafetyConsumerUaDataImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
				base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(6319144)))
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
		public System.Guid BaseIdActive
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeGuid(1);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(1, value, true, true, true);
			}
		}
		public bool ClientImplemented
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeBool(2);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public uint ConsumerId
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
		public uint ConsumerIdActive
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
		public uint ConsumerTimeout
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(5);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(5, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob DataStatus
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(6)));
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(6, value, true, true, true);
			}
		}
		public ushort ErrorIntervalLimit
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt16(7);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(7, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob GenericNodeId
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(8)));
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(8, value, true, true, true);
			}
		}
		public bool IsNonSafetyDataPlaceholderUsed
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeBool(9);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(9, value, true, true, true);
			}
		}
		public string NamespaceUri
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(10);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(10, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob NonSafetyDataType
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(11)));
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(11, value, true, true, true);
			}
		}
		public bool OperatorAckNecessary
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeBool(12);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(12, value, true, true, true);
			}
		}
		public uint ProviderId
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(13);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(13, value, true, true, true);
			}
		}
		public uint ProviderIdActive
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(14);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(14, value, true, true, true);
			}
		}
		public byte ProviderLevel
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeByte(15);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(15, value, true, true, true);
			}
		}
		public bool PubSubImplemented
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeBool(16);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(16, value, true, true, true);
			}
		}
		public global::Siemens.Automation.ObjectFrame.CoreBlob SafetyDataType
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return ((global::Siemens.Automation.ObjectFrame.CoreBlob)(this.ProtectedGetAttribute(17)));
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(17, value, true, true, true);
			}
		}
		public string StructureIdentifier
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(18);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(18, value, true, true, true);
			}
		}
		public string StructureIdentifierImplicit
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeString(19);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(19, value, true, true, true);
			}
		}
		public uint StructureSignature
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(20);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(20, value, true, true, true);
			}
		}
		public uint StructureSignatureImplicit
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt32(21);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(21, value, true, true, true);
			}
		}
		public ushort StructureSignatureVersion
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeUInt16(22);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(22, value, true, true, true);
			}
		}
	}
}
