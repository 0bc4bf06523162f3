namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFKeyImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFKey{
		internal IFKeyImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306338)
		{}
	
		#region IFKey Members
		
         #region Keys
         public global::Siemens.Welrator.Safety.Model.ArrayOfKeys Keys {
			get{
				using(StateEnterForRead()){
					return (global::Siemens.Welrator.Safety.Model.ArrayOfKeys)ProtectedGetAttribute(0);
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
