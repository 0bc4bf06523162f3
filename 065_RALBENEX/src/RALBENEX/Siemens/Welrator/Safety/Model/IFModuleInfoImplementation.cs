namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFModuleInfoImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFModuleInfo{
		internal IFModuleInfoImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306342)
		{}
	
		#region IFModuleInfo Members
		
         #region AutomaticNumber
         public bool AutomaticNumber {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeBool(0);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(0, value, true,true,true);
			}
		}
         #endregion
         #region ChannelMaskIn
         public int ChannelMaskIn {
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
         #region ChannelMaskOut
         public int ChannelMaskOut {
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
         #region ChannelPassivation
         public int ChannelPassivation {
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
         #region ChannelPassivationSupported
         public int ChannelPassivationSupported {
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
         #region FParVersionMode
         public int FParVersionMode {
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
         #region IDBNr
         public int IDBNr {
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
         #region InputBaseAddress
         public uint InputBaseAddress {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeUInt32(7);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(7, value, true,true,true);
			}
		}
         #endregion
         #region LogicalAdr
         public int LogicalAdr {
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
         #region ModuleCRC
         public int ModuleCRC {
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
         #region ModuleId
         public string ModuleId {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(10);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(10, value, true,true,true);
			}
		}
         #endregion
         #region ModuleType
         public int ModuleType {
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
         #region MonitoringTime
         public int MonitoringTime {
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
         #region OutputBaseAddress
         public uint OutputBaseAddress {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeUInt32(13);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(13, value, true,true,true);
			}
		}
         #endregion
         #region StoredNameStorage
         public string StoredNameStorage {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(14);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(14, value, true,true,true);
			}
		}
         #endregion
         #region UsesOperatorAck
         public bool UsesOperatorAck {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeBool(15);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(15, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
