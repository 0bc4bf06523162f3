namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFChannelInfoImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFChannelInfo{
		internal IFChannelInfoImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306323)
		{}
	
		#region IFChannelInfo Members
		
         #region ChannelNumber
         public uint ChannelNumber {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeUInt32(0);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(0, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
