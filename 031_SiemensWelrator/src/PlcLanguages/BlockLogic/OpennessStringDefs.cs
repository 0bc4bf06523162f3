/*
 * Central string constants for block interface Openness support. They cover public attribute names
 * paired with internal property adapter keys, command IDs, relation and type names, and feedback
 * message IDs. MemberBrowsableCollectionProvider, MemberBrowsableTypeInfo and NamePropertyAdapter
 * read these constants. MemberValueHandler writes its command IDs and message IDs as inline
 * literals, so changing them here does not change that handler.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   class OpennessStringDefs
   {
      /// <summary>
      /// Used both as the name attribute reported by MemberBrowsableTypeInfo and as the
      /// PropertyName of NamePropertyAdapter.
      /// </summary>
      internal const string NamePropertyAdapter = "PlcLanguages.BlockInterfaceService.Name";
      internal const string Name = "Name";

      internal const string StartValuePropertyAdapter = "PlcLanguages.BlockInterfaceService.StartValue";
      internal const string StartValue = "StartValue";

      internal const string ExternalAccessible = "ExternalAccessible";
      internal const string ExternalAccessiblePropertyAdapter = "PlcLanguages.BlockInterfaceService.HmiAccessible";

      internal const string ExternalVisible = "ExternalVisible";
      internal const string ExternalVisiblePropertyAdapter = "PlcLanguages.BlockInterfaceService.HmiVisible";

      internal const string ExternalWriteable = "ExternalWritable";
      internal const string ExternalWriteablePropertyAdapter = "PlcLanguages.BlockInterfaceService.HmiWritable";

      internal const string Retain = "Retain";
      internal const string RetainCheckPropertyAdapter = "PlcLanguages.BlockInterfaceService.RetainCheck";

      internal const string SetpointPropertyAdapter = "PlcLanguages.BlockInterfaceService.SetPoint";
      internal const string Setpoint = "Setpoint";

      /// <summary>
      /// Here the adapter key and the attribute name are the same string.
      /// </summary>
      internal const string AssignedProDiagFBPropertyAdapter = "AssignedProDiagFB";
      internal const string AssignedProDiagFB = "AssignedProDiagFB";

      internal const string DefaultValuePropertyAdapter = "PlcLanguages.BlockInterfaceService.Initial";
      internal const string DefaultValue = "DefaultValue";
      internal const string TypeNamePropertyAdapter = "PlcLanguages.BlockInterfaceService.Type";
      internal const string TypeName = "DataTypeName";

      internal const string SnapshotPropertyAdapter = "PlcLanguages.BlockInterface.Snapshot";
      internal const string Snapshot = "Snapshot";

      internal const string Value = "Value";
      internal const string MemberName = "MemberName";
      internal const string Period = ".";
      /// <summary>
      /// For an ArrayDB, GetMemberPath replaces a leading path part equal to the block name with
      /// this value.
      /// </summary>
      internal const string This = "this";
      internal const string ParentRelation = "Parent";
      /// <summary>
      /// Matched by substring against the parent's browsable type name, so any type name that
      /// contains it counts as an ArrayDB.
      /// </summary>
      internal const string ArrayDB = "ArrayDB";
      internal const string BrowsableTypeName = "Siemens.Simatic.PlcLanguages.Model.MemberData";
      /// <summary>
      /// Tested with Contains against the first relation name, so any relation name that contains
      /// "Interface" returns the interface browsable.
      /// </summary>
      internal const string BlockToInterfaceRelationName = "Interface";
      internal const string PlcBlockInterfaceBrowsableTypeInfoMember = "PlcBlockInterfaceBrowsableTypeInfoMember";
      internal const string PlcBlockInterfaceBrowsableTypeName = "PlcBlockInterfaceBrowsableTypeInfo";

      /// <summary>
      /// Same literals as those MemberValueHandler compares against in IsResponsible and Execute.
      /// </summary>
      internal const string SetValueCommandId = "Common.SetProperty";
      internal const string SetAttributesCommandId = "Common.SetProperties";

      internal const string MemberBrowsableProperties = "Properties";

      /// <summary>
      /// Feedback message IDs, passed with the "FeedbackOpenness" group when a UserException is
      /// raised.
      /// </summary>
      internal const string IncompatibleMessageId = "Openness_Fbk_MemberValueNotCompatible";
      internal const string NullValue = "Openness_Fbk_MemberValueNull";
      internal const string KHPBlock = "Openness_Fbk_SettingValueToKHPBlockMember";
      internal const string MemberNotExist = "Openness_Fbk_MemberNotExist";

      internal const string PlcConstantWrapper = "PlcConstantWrapper";

      internal const string SystemConstant = "Siemens.Automation.Openness.Services.PlcConstants.PlcConstant.SystemConstant";
      internal const string UserConstant = "Siemens.Automation.Openness.Services.PlcConstants.PlcConstant.UserConstant";

   }
}
