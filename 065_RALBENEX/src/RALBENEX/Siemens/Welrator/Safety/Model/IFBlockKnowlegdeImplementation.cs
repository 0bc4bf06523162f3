namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFBlockKnowlegdeImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFBlockKnowlegde{
		internal IFBlockKnowlegdeImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306320)
		{}
	
		#region IFBlockKnowlegde Members
		
         #region FLibReferenz
         public string FLibReferenz {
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
         #region FailsafeBlockType
         public int FailsafeBlockType {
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
         #region FailsafeSubtype
         public int FailsafeSubtype {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(2);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(2, value, true,true,true);
			}
		}
         #endregion
         #region FailsafeType
         public int FailsafeType {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(3);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(3, value, true,true,true);
			}
		}
         #endregion
         #region IsFLibBlock
         public bool IsFLibBlock {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeBool(4);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(4, value, true,true,true);
			}
		}
         #endregion
         #region KnowledgeVersion
         public int KnowledgeVersion {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(5);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(5, value, true,true,true);
			}
		}
         #endregion
         #region ReferenzKnowledeBase
         public string ReferenzKnowledeBase {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(6);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(6, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
