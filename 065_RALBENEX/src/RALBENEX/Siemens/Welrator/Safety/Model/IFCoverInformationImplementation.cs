namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFCoverInformationImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFCoverInformation{
		internal IFCoverInformationImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306355)
		{}
	
		#region IFCoverInformation Members
		
         #region CoverCriteria
         public CoreXmlBlob CoverCriteria {
			get{
				using(StateEnterForRead()){
					return (CoreXmlBlob)ProtectedGetAttribute(0);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(0, value, true,true,true);
			}
		}
         #endregion
         #region CoverSchemaType
         public int CoverSchemaType {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(1);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(1, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
