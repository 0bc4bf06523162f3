namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 
   using System;
   using System.Threading;

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFCommunicationDataImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFCommunicationData{
		internal IFCommunicationDataImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6318849)
		{}
	
		#region IFCommunicationData Members
		
         #region CommunicationGuid
         public System.Guid CommunicationGuid {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeGuid(0);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(0, value, true,true,true);
			}
		}
         #endregion
         #region CommunicationGuidCreationTime
         public System.DateTime CommunicationGuidCreationTime {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeDateTime(1);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(1, value, true,true,true);
			}
		}
         #endregion
         #region Direction
         public int Direction {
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
         #region Timeout
         public int Timeout {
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
         #region UdtName
         public string UdtName {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(4);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(4, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
