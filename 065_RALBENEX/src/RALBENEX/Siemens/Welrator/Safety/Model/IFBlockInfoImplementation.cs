namespace RALBENEX.Siemens.Welrator.Safety.Model
{
   using global::Siemens.Automation.ObjectFrame;
   using global::Siemens.Automation.ObjectFrame.Meta;
   using global::Siemens.Automation.ObjectFrame.Private; 
   using System;

	[System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
	internal sealed class IFBlockInfoImplementation : FixedAttributeSet, global::Siemens.Welrator.Safety.Model.IFBlockInfo{
		internal IFBlockInfoImplementation(ICoreObject  myCoreObject)
			: base(myCoreObject,(AttributeSetId)6306319)
		{}
	
		#region IFBlockInfo Members
		
         #region BlockClassicSymbolicName
         public string BlockClassicSymbolicName {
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
         #region BlockFAttribut
         public bool BlockFAttribut {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeBool(1);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(1, value, true,true,true);
			}
		}
         #endregion
         #region BlockFamily
         public string BlockFamily {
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
         #region BlockHeaderName
         public string BlockHeaderName {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(3);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(3, value, true,true,true);
			}
		}
         #endregion
         #region BlockLanguage
         public short BlockLanguage {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt16(4);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(4, value, true,true,true);
			}
		}
         #endregion
         #region BlockMC7Signature
         public short BlockMC7Signature {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt16(5);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(5, value, true,true,true);
			}
		}
         #endregion
         #region BlockName
         public string BlockName {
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
         #region BlockNumber
         public uint BlockNumber {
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
         #region BlockType
         public short BlockType {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeInt16(8);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(8, value, true,true,true);
			}
		}
         #endregion
         #region BlockVersion
         public string BlockVersion {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(9);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(9, value, true,true,true);
			}
		}
         #endregion
         #region BufferLenForCrcCalculation
         public int BufferLenForCrcCalculation {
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
         #region CodeGenerationFingerprint
         public string CodeGenerationFingerprint {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(11);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(11, value, true,true,true);
			}
		}
         #endregion
         #region ComesFromMigration
         public bool ComesFromMigration {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeBool(12);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(12, value, true,true,true);
			}
		}
         #endregion
         #region GlobalAndCallTreeStorage
         public CoreXmlBlob GlobalAndCallTreeStorage {
			get{
				using(StateEnterForRead()){
					return (CoreXmlBlob)ProtectedGetAttribute(13);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(13, value, true,true,true);
			}
		}
         #endregion
         #region InterfaceChecksum
         public uint InterfaceChecksum {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeUInt32(14);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(14, value, true,true,true);
			}
		}
         #endregion
         #region InterfaceTimestamp
         public System.DateTime InterfaceTimestamp {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeDateTime(15);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(15, value, true,true,true);
			}
		}
         #endregion
         #region IsHiddenFromUser
         public bool IsHiddenFromUser {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeBool(16);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(16, value, true,true,true);
			}
		}
         #endregion
         #region LibraryBlockComment
         public string LibraryBlockComment {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(17);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(17, value, true,true,true);
			}
		}
         #endregion
         #region OldBlockNameLookupTable
         public CoreXmlBlob OldBlockNameLookupTable {
			get{
				using(StateEnterForRead()){
					return (CoreXmlBlob)ProtectedGetAttribute(18);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(18, value, true,true,true);
			}
		}
         #endregion
         #region OldOriginalBlockNameLookupTable
         public CoreXmlBlob OldOriginalBlockNameLookupTable {
			get{
				using(StateEnterForRead()){
					return (CoreXmlBlob)ProtectedGetAttribute(19);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(19, value, true,true,true);
			}
		}
         #endregion
         #region OpensWithoutCreationOfTagsForSimpleAccess
         public bool OpensWithoutCreationOfTagsForSimpleAccess {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeBool(20);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(20, value, true,true,true);
			}
		}
         #endregion
         #region OriginalBlockName
         public string OriginalBlockName {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(21);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(21, value, true,true,true);
			}
		}
         #endregion
         #region UsedInRuntimeGroup
         public string UsedInRuntimeGroup {
			get{
				using(StateEnterForRead()){
					return ProtectedGetAttributeString(22);
				}
			}
			set{
				ProtectedSetAttributeWithStateHandling(22, value, true,true,true);
			}
		}
         #endregion
		#endregion
	}
}
