namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFCommunicationCoverInformationImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFCommunicationCoverInformation{
		internal IFCommunicationCoverInformationImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306359)
		{}
	
		#region IFCommunicationCoverInformation Members
		
         #region Direction
         public string Direction {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(0);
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
