namespace RALBENEX.Siemens.Welrator.Safety.Model
{
	using global::Siemens.Automation.ObjectFrame;
	using global::Siemens.Automation.ObjectFrame.Private;
	using global::Siemens.Automation.ObjectFrame.Meta;
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFailsafeOnlineExecutionModeImplementation : global::Siemens.Automation.ObjectFrame.Private.FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFailsafeOnlineExecutionMode
	{
		internal IFailsafeOnlineExecutionModeImplementation(global::Siemens.Automation.ObjectFrame.ICoreObject myCoreObject) : 
				base(myCoreObject, ((global::Siemens.Automation.ObjectFrame.Meta.AttributeSetId)(6306334)))
		{
		}
		public int CurrentDebugMode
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
		public string CurrentExecutionMode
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
		public int CurrentSafetyMode
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt32(2);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(2, value, true, true, true);
			}
		}
		public int DBInitState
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
		public int SafetyModeCanBeDisabled
		{
			get
			{
				using (this.StateEnterForRead())
				{
					return this.ProtectedGetAttributeInt32(4);
				}
			}
			set
			{
				this.ProtectedSetAttributeWithStateHandling(4, value, true, true, true);
			}
		}
	}
}
