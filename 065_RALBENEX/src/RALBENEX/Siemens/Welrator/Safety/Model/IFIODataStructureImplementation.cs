namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFIODataStructureImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFIODataStructure{
		internal IFIODataStructureImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306343)
		{}
	
		#region IFIODataStructure Members
		
         #region CountByteBoolIn1v1
         public int CountByteBoolIn1v1 {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(0);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(0, value, true,true,true);
			}
		}
         #endregion
         #region CountByteBoolOut
         public int CountByteBoolOut {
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
         #region CountByteCompositeIn
         public int CountByteCompositeIn {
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
         #region CountByteCompositeOut
         public int CountByteCompositeOut {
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
         #region CountByteU8U8In
         public int CountByteU8U8In {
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
         #region CountByteU8U8Out
         public int CountByteU8U8Out {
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
         #region CountChannelBoolIn1v1
         public int CountChannelBoolIn1v1 {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(6);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(6, value, true,true,true);
			}
		}
         #endregion
         #region CountChannelBoolOut
         public int CountChannelBoolOut {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(7);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(7, value, true,true,true);
			}
		}
         #endregion
         #region CountChannelDIntIn
         public int CountChannelDIntIn {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(8);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(8, value, true,true,true);
			}
		}
         #endregion
         #region CountChannelDIntOut
         public int CountChannelDIntOut {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(9);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(9, value, true,true,true);
			}
		}
         #endregion
         #region CountChannelIntIn
         public int CountChannelIntIn {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(10);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(10, value, true,true,true);
			}
		}
         #endregion
         #region CountChannelIntOut
         public int CountChannelIntOut {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(11);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(11, value, true,true,true);
			}
		}
         #endregion
         #region CountChannelRealIn
         public int CountChannelRealIn {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(12);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(12, value, true,true,true);
			}
		}
         #endregion
         #region CountChannelRealOut
         public int CountChannelRealOut {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(13);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(13, value, true,true,true);
			}
		}
         #endregion
         #region DataStructureVersion
         public int DataStructureVersion {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(14);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(14, value, true,true,true);
			}
		}
         #endregion
         #region FIOStructureDescCRC
         public long FIOStructureDescCRC {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt64(15);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(15, value, true,true,true);
			}
		}
         #endregion
         #region LengthByteInWithFailsafe
         public int LengthByteInWithFailsafe {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(16);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(16, value, true,true,true);
			}
		}
         #endregion
         #region LengthByteOutWithFailsafe
         public int LengthByteOutWithFailsafe {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt32(17);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(17, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
