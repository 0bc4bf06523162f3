namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFBlockInfoExtensionImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFBlockInfoExtension{
		internal IFBlockInfoExtensionImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306356)
		{}
	
		#region IFBlockInfoExtension Members
		
         #region FBlockIdentity
         public global::Siemens.Welrator.Safety.Model.ArrayOfUnsignedBytes FBlockIdentity {
			get{
				using(StateEnterForRead()){
					return (global::Siemens.Welrator.Safety.Model.ArrayOfUnsignedBytes)ProtectedGetAttribute(0);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(0, value, true,true,true);
			}
		}
         #endregion
         #region FailsafeHardwareSignatureConvert
         public uint FailsafeHardwareSignatureConvert {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeUInt32(1);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(1, value, true,true,true);
			}
		}
         #endregion
         #region FunctionalSignature
         public int FunctionalSignature {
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
         #region FunctionalSignature64
         public ulong FunctionalSignature64 {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeUInt64(3);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(3, value, true,true,true);
			}
		}
         #endregion
         #region PrivateCompilerSelectors
         public global::Siemens.Welrator.Safety.Model.ArrayOfCompilerSelectorElements PrivateCompilerSelectors {
			get{
				using(StateEnterForRead()){
					return (global::Siemens.Welrator.Safety.Model.ArrayOfCompilerSelectorElements)ProtectedGetAttribute(4);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(4, value, true,true,true);
			}
		}
         #endregion
         #region PropagationSignature
         public int PropagationSignature {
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
		#endregion
	}
}
