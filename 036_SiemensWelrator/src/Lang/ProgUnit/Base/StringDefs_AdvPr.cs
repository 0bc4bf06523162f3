namespace Siemens.Welrator.Lang.ProgUnit.Base {
  /// <summary>
  /// Shared string identifiers; each value has to equal the id its registry or command handler
  /// uses, so changing a value breaks the lookup rather than the build.
  /// </summary>
  public static class StringDefs_AdvPr {
    /// <summary>
    /// Definitions of browsable type names (used globally to register type-specific 
    /// services from DLCs like the UnitNameService for collision indication)
    /// </summary>
    public class BrowsableTypeName {
      /// <summary>
      /// Each code-element name is the reference-target interface name plus a suffix for the block
      /// kind, which keeps the per-type registrations apart.
      /// </summary>
      public const string UnitCodeElementFC = "Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement.FC";
      public const string UnitCodeElementFB = "Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement.FB";
      public const string UnitCodeElementDB = "Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement.DB";
      public const string UnitCodeElementOB = "Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement.OB";
      public const string UnitCodeElementTagTable = "Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement.TagTable";
      public const string UnitReferenceTarget = "Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitReferenceTarget";
    }

    /// <summary>
    /// Definitions of member identifiers as suppoted by IAttributedObject
    /// (Identifiers have to match Enum <see cref="CoreAttribute"/> for all members
    /// which are direct members of the object implementing the IAttributedObject interface)
    /// </summary>
    public static class AttributeId {
      /// <summary>
      /// These values are full attribute paths, unlike the short names in UnitPropertyNames.
      /// </summary>
      public const string Name = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
      public const string Author = "Siemens.Automation.ObjectFrame.ICoreAttributes.Author";
      public const string Comment = "Siemens.Automation.ObjectFrame.ICoreAttributes.Comment";
    }

    /// <summary>
    /// Command identifiers for advanced programming (occur within the command target strings)
    /// </summary>
    public static class CommandId {
      public const string PrecompileUnit = "IECPL.AdvPr.Logic.PrecompileUnit";
      public const string CreateNamedValueType = "IECPL.AdvPr.Logic.CreateNamedValueType";
      public const string DownloadUnitWithDependencies = "IECPL.AdvPr.Logic.DownloadUnitWithDependencies";

      /// <summary>
      /// These ids use the "IECPL.ProgramUnit" prefix, unlike the "IECPL.AdvPr.Logic" commands
      /// above them.
      /// </summary>
      public const string XmlExportUnitRelations = "IECPL.ProgramUnit.XmlExportUnitRelations";
      public const string XmlImportUnitRelations = "IECPL.ProgramUnit.XmlImportUnitRelations";

      /// <summary>
      /// This id has the "ProjectFactory" prefix instead of "IECPL".
      /// </summary>
      public const string InitializeProgramUnitSupport = "ProjectFactory.InitializeProgramUnitSupport";


      /// <summary>
      /// Note that ICommandManager.ExecuteCommand (because IBlockCommandManager.ExecuteBlockCommand is not overridden by ProgamUnit)
      /// ignores the "target" parameter. So if these commands are executed via ExecuteCommand they must be unique.
      /// Therefor the command ids are named the same as the constants of class Siemens.Automation.ObjectFrame.CommandId.
      /// The target of these commands is IECPL.AdvPr.Logic.RelationEditorCommandHandling
      /// </summary>
      public static class Application {
        /// <summary>
        /// Values copy the object-frame command ids on purpose, so renaming one makes it no longer
        /// unique and dispatch goes wrong.
        /// </summary>
        public const string NavigationDelete = "Application.NavigationDelete";
        public const string GotoNavigation = "Application.GotoNavigation";
        public const string Rename = "Application.Rename";
        public const string SaveObject = "Application.SaveObject";
        public const string Delete = "Application.Delete";
        public const string EditObject = "Application.EditObject";
        public const string GoTo = "Application.GoTo";
      }

      /// <summary>
      /// Note that ICommandManager.ExecuteCommand (because IBlockCommandManager.ExecuteBlockCommand is not overridden by ProgamUnit)
      /// ignores the "target" parameter. So if these commands are executed via ExecuteCommand they must be unique.
      /// Therefor the command ids are named the same as the constants of class Siemens.Automation.ObjectFrame.CommandId.
      /// The target of these commands is IECPL.AdvPr.Logic.CommandHandling
      /// </summary>
      public static class Common {
        /// <summary>
        /// As with Application, these values must stay equal to the object-frame command ids
        /// because the target is ignored.
        /// </summary>
        public const string Create = "Common.Create";
        public const string Delete = "Common.Delete";
        public const string Cut = "Common.Cut";
        public const string Copy = "Common.Copy";
        public const string Paste = "Common.Paste";
        public const string SubPaste = "Common.SubPaste";
        public const string SetProperty = "Common.SetProperty";
        public const string SetProperties = "Common.SetProperties";
      }

      public static class UI {
        public const string AddNewUnit = "IECPL.AdvPr.UI.AddNewUnit";
        public const string ToggleReferencingUnit = "IECPL.AdvPr.UI.ToggleReferencingUnit";
        /// <summary>
        /// These three ids keep other prefixes and do not follow the "IECPL.AdvPr.UI" pattern.
        /// </summary>
        public const string FillEmptyRow = "IECPL.FillEmptyRow";
        public const string InsertNewRow = "NamedValueGrid.InsertNewRow";
        public const string AddNewRow = "NamedValueGrid.AddNewRow";

        public const string ToggleAccess = "IECPL.AdvPr.UI.ToggleAccess";

        public const string AddNewUnitRelation = "IECPL.AdvPr.UI.AddNewUnitRelation";

        public const string DragDropToUnit = "IECPL.AdvPr.UI.DragDropToUnit";

        /// <summary>
        /// The value ends in "Dialog" under a ".Properties" segment, which differs from the
        /// constant name.
        /// </summary>
        public const string GoToUnitPropertyDialog = "IECPL.AdvPr.UI.Properties.GoToUnitPropertiesDialog";

        public const string ApplyNamespace = "IECPL.AdvPr.UI.ApplyNamespace";
      }
    }

    /// <summary>
    /// Command targets for advanced programming
    /// </summary>
    public static class CommandTarget {
      /// <summary>
      /// Compile and load targets are the domain-service command sets, not program-unit classes.
      /// </summary>
      public const string CompileCommands = "Siemens.Automation.DomainServices.CompileService.CompileCommands";
      public const string LoadCommands = "Siemens.Automation.DomainServices.LoadService.LoadCommands";
      public const string SwUnitCommands = "Siemens.Welrator.Lang.ProgUnit.CommandHandling.UnitCommandHandling";
      public const string SwUnitRelationEditorCommands = "Siemens.Welrator.Lang.ProgUnit.CommandHandling.UnitRelationEditorCommandHandling";
    }

    /// <summary>
    /// Class name identifiers of DLCs (as defined in the DLC list)
    /// </summary>
    public static class DlcClassName {
      /// <summary>
      /// Class names point to the DOL namespace, while the ids with the same names in DlcServiceId
      /// point to BusinessLogicFactories; the two must not be swapped.
      /// </summary>
      public const string ProgUnitNameServiceDlc = "Siemens.Welrator.Lang.ProgUnit.DOL.ProgUnitNameServiceDlc";
      public const string UnitAccessibilityCheckFactory = "Siemens.Welrator.Lang.ProgUnit.DOL.AccessibilityCheck.UnitAccessibilityCheckFactory";
      public const string UnitManagerFactory = "Siemens.Welrator.Lang.ProgUnit.DOL.UnitManagerFactory";
      public const string UnitFactory = "Siemens.Welrator.Lang.ProgUnit.DOL.UnitFactory";
      public const string UnitCodeElementFactory = "Siemens.Welrator.Lang.ProgUnit.DOL.UnitCodeElementFactory";
      public const string UnitReferenceManagerFactory = "Siemens.Welrator.Lang.ProgUnit.DOL.UnitRelation.UnitReferenceManagerFactory";
      public const string ServiceFactory = "Siemens.Welrator.Lang.ProgUnit.DOL.ServiceFactory";
    }

    /// <summary>
    /// Service identifiers of DLCs (as defined in the DLC list)
    /// </summary>
    public static class DlcServiceId {
      /// <summary>
      /// Service ids are looked up by exact string, so each must match its entry in the DLC list.
      /// </summary>
      public const string UnitManagerFactory = "Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories.UnitManagerFactory";
      public const string UnitFactory = "Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories.UnitFactory";
      public const string UnitCodeElementFactory = "Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories.UnitCodeElementFactory";
      public const string UnitAccessibilityCheckFactory = "Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories.AccessibilityCheck.UnitAccessibilityCheckFactory";
      public const string ProgUnitOnlineServices = "Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories.ProgUnitOnlineServicesFactory";
      public const string UnitCodeElementPvcContentExtender = "Siemens.Welrator.Lang.ProgUnit.UI.PvcExtender.UnitCodeElementPvcContentExtender";
      public const string UnitReferenceManagerFactory = "Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories.UnitRelation.UnitReferenceManagerFactory";
      public const string UnitAccessibilityControlsFactory = "Siemens.Welrator.Lang.ProgUnit.UI.UnitAccessibilityControlsFactory";
      public const string UserNamedValueTypeFactory = "Siemens.Welrator.Lang.IECEnum.UserNamedValueTypeFactory";
      /// <summary>
      /// This and OnlineReadonlyService are common-service ids, not program-unit ids.
      /// </summary>
      public const string SettingsService = "Siemens.Automation.CommonServices.SettingsService";
      public const string ServiceFactory = "Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories.ServiceFactory";
      public const string ProgUnitNameService = "Siemens.Welrator.Lang.ProgUnit.DLCs_Services.ProgUnitNameService.ProgUnitNameService";
      public const string ResolverDlcId = "Siemens.Welrator.Lang.ProgUnit.DLCs_Services.Openness.CommonObjectIdResolver";
      public const string OnlineReadonlyService = "Siemens.Automation.DomainServices.OnlineReadonlyService";

      public const string PropertyContainerExtender = "Siemens.Welrator.Lang.ProgUnit.PropertyAdapter.UnitPropertyContainerExtender";
    }

    /// <summary>
    /// The class name is spelled "Openess" and callers refer to it by that name.
    /// </summary>
    public static class Openess {
      public static class CommandTarget {
        public const string TypeArgument_UnitWrappedType = "Siemens.Welrator.Lang.Openness.PlcUnitData.PlcUnit";
        /// <summary>
        /// Same value as BrowsableTypeName.UnitReferenceTarget; the two must stay equal.
        /// </summary>
        public const string TypeArgument_ReferenceTarget = "Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitReferenceTarget";
      }
    }

    /// <summary>
    /// Identifier of properties in welrator block types Fb and Db
    /// </summary>
    public static class Properties
    {
      /// <summary>
      /// Each full id is the Prefix, a dot and its suffix, e.g. "IUnitCodeElementExt" + "." +
      /// "ElementAccess" gives ElementAccess.
      /// </summary>
      public const string Prefix = "IUnitCodeElementExt";

      public const string ElementAccessSuffix = "ElementAccess";
      /// <summary>
      /// Must stay equal to Prefix + "." + ElementAccessSuffix.
      /// </summary>
      public const string ElementAccess = "IUnitCodeElementExt.ElementAccess";
      
      public const string ElementAccessSuffixBool = "ElementAccessBool";
      /// <summary>
      /// Must stay equal to Prefix + "." + ElementAccessSuffixBool.
      /// </summary>
      public const string ElementAccessBool = "IUnitCodeElementExt.ElementAccessBool";
    }

    /// <summary>
    /// Defines identifiers of unit relations as defined by IRelated.GetRelated()
    /// </summary>
    public static class RelationId {
      public const string AllUserDefinedUnits = "AllUserDefinedUnits";
      /// <summary>
      /// The constant is named UnitManager but the relation id is "Manager".
      /// </summary>
      public const string UnitManager = "Manager";
      public const string CodeElements = "CodeElements";
      public const string ReferenceManager = "ReferenceManager";
      public const string RelatedNonUnitsAccessibleBlocks = "RelatedNonUnitsAccessibleBlocks";
      public const string RelatedUnitsAccessibleBlocks = "RelatedUnitsAccessibleBlocks";
      public const string UnitTagTableContent = "UnitTagTableContent";
      public const string AddNewUnitRelation = "AddNewUnitRelation";

      public const string UnitRelations = "UnitRelations";
    }

    /// <summary>
    /// Unit Properties names. IMPORTANT NOTE: Except "Name", "Author", "Comment" also the value is correct.
    /// So don't add "Property" or anything else.
    /// </summary>
    public static class UnitPropertyNames {
      /// <summary>
      /// The value is the plain property name with nothing added, as the note above requires.
      /// </summary>
      public const string Name = "Name";
      public const string Author = "Author";
      public const string Comment = "Comment";
      public const string DefaultNamespace = "DefaultNamespace";
    }

    /// <summary>
    /// Attribute string ids of the GenericCodeElements for SPL User Named value types
    /// </summary>
    public static class UserNamedValueTypeAttributes {
      public const string BaseType = "BaseType";
      public const string DefaultValue = "DefaultValue";
    }

    /// <summary>
    /// As defined in Welrator Language doc/views/welrator_language_view_config.xml
    /// The uml-type has to be identical to the id of the view (needed by ViewRegistry).
    /// (Identifiers have to match Enum <see cref="ViewRole"/> and attribute 'viewRole')
    /// </summary>
    public static class ViewId {
      /// <summary>
      /// Each value must equal the view id in the view config, or the registry will not find the
      /// view.
      /// </summary>
      public const string UnitRelationsEditorView = "Siemens.Welrator.Lang.ProgUnit.UI.UnitRelationsEditor.View.UnitRelationsEditorView";
      public const string NewUnitDialogView = "Siemens.Welrator.Lang.ProgUnit.UI.NewUnitDialog.View.NewUnitDialogView";
    }
  }
}
