namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 
   using System;

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFSignatureImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFSignature{
		internal IFSignatureImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306336)
		{}
	
		#region IFSignature Members
		
         #region BuildTime
         public System.DateTime BuildTime {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeDateTime(0);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(0, value, true,true,true);
			}
		}
         #endregion
         #region ID
         public int ID {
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
         #region Name
         public string Name {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(2);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(2, value, true,true,true);
			}
		}
         #endregion
         #region Type
         public short Type {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt16(3);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(3, value, true,true,true);
			}
		}
         #endregion
         #region Value
         public int Value {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(4);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(4, value, true,true,true);
			}
		}
         #endregion
         #region ValueString
         public string ValueString {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(5);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(5, value, true,true,true);
			}
		}
         #endregion
         #region ValueStringCoded
         public string ValueStringCoded {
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
         #region Value_c
         public long Value_c {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt64(7);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(7, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
