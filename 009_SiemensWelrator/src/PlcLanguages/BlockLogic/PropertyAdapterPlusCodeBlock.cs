using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CommandProcessorExtension;
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions;
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Umac.BL;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Build;
using Siemens.Welrator.Lang.Build.ImplicitPassing;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.DataBlocks;
using Siemens.Welrator.Lang.DataBlocks.Load.Interfaces;
using Siemens.Welrator.Lang.DOAExternal.DOA;
using Siemens.Welrator.Lang.Documents.DocumentRecognition;
using Siemens.Welrator.Lang.Load;
using Siemens.Welrator.Lang.Loader.PlcContent.TIA;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.OOC.OopModel.Internal;
using Siemens.Welrator.Lang.Openness.Internal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Common.Applications;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Tools.PathParser;
using Siemens.Welrator.Lang.ResourceHandling;
using Siemens.Welrator.Lang.ResourceHandling.Internal;
using Siemens.Welrator.Lang.ResourceHandling.TIA.Internal;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using siemens.internals.url.protocols.plc;
using Siemens.Welrator.Lang.BlockLogic;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ProDiagSv.Interfaces;
using Siemens.Welrator.Lang.Workflow;
using SiemensAcLanguages;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   #region class PropertyAdapterPlusCodeBlock

   /// <summary>
   /// Represents the interface for the access to a PropertyAdapter
   /// </summary>
   sealed class PropertyAdapterPlusCodeBlock : PropertyAdapterCommon, IPropertyAdapterExtend,
                                              IPropertyAdapter, IServiceProvider, IPropertyValidateValue,
                                              IPropertyDefaultValue
   {
      #region private properties

      /// <summary>
      /// Returns the corresponding plus code block business logic object. 
      /// PlcCodeBlock's core object is the same for the projekt editor and the ManagedCompileService
      /// </summary>
      private IBlock BlockBL
      {
         get
         {
            return (IBlock)this.IECPLObject;
         }
      }

      #endregion

      /// <summary>
      /// Holds the constraint that is used in ValidateValue().
      /// </summary>
      private IConstraint m_Constraint;

      /// <summary>
      /// Type of the property value
      /// </summary>
      private readonly Type m_Type;

      private readonly Type m_AttributeSetType;

      /// <summary>
      /// List of event handler
      /// </summary>
      private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
      private List<IPropertyAdapter> m_DependantAdapter;

      private string m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";

      /// <summary>
      /// Constructor
      /// </summary>
      public PropertyAdapterPlusCodeBlock( ICoreObject coreObject, Type attributeSetType, string attributeName, 
                                                         Type type, bool readOnly)
         : base( coreObject, attributeName, readOnly)
      {
         m_Type = type;
         m_AttributeSetType = attributeSetType;
         m_Constraint = Constraints.Null;
      }

      /// <doc>
      /// <summary>Registers a user provided event handler implementation to be called whenever the current property value is changed</summary>
      /// <param name="value">User provided event handler implementation</param>
      /// <remarks>
      /// Triggers <c>PropertyChanged</c> if the given property descriptor has been changed through operations on it's associated
      /// defining object.
      /// </remarks>
      /// </doc>
      public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
      {
         add
         {
            if (value != null)
            {
               // Only subscribe a handler that is not already in the invocation list, so adding
               // the same delegate twice raises the event once.
               if (m_PropertyChangedEvent == null ||
                  -1 == Array.IndexOf<Delegate>(m_PropertyChangedEvent.GetInvocationList(), value))
               {
                  m_PropertyChangedEvent += value;
               }
               // Only "ImplicitRegisterPassing" depends on another property. The dependant list is
               // built once, on the first subscription, and stays until the last handler is
               // removed.
               if (m_DependantAdapter == null && this.AttributeName == "ImplicitRegisterPassing")
               {
                  m_DependantAdapter = new List<IPropertyAdapter>();
                  // get the following property adapter objects:
                  if (AttributeName == "ImplicitRegisterPassing")
                  {
                     // If the OnlySymbolicAccess adapter does not exist, the list stays empty and
                     // nothing is forwarded.
                     IPropertyAdapter pa = base.CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.OnlySymbolicAccess");
                     if (pa != null)
                     {
                        m_DependantAdapter.Add(pa);
                     }
                  }
                  // and register for their change event
                  foreach (var dependantAdapter in m_DependantAdapter)
                  {
                     // Changes to OnlySymbolicAccess are raised again on this adapter with
                     // UpdateControlState set, so the grid re-evaluates this row's read-only
                     // state.
                     dependantAdapter.PropertyChanged += this.OtherPropertyChanged;
                  }
               }
            }
         }
         remove
         {
            if (m_PropertyChangedEvent != null)
               m_PropertyChangedEvent -= value;

            // Dependant subscriptions are removed only when no handler is left. Setting the list
            // to null lets a later add subscribe again.
            if (m_PropertyChangedEvent == null || m_PropertyChangedEvent.GetInvocationList().Length == 0)
            {
               // unregister all dependant adapter
               if (m_DependantAdapter != null)
               {
                  foreach (var dependantAdapter in m_DependantAdapter)
                  {
                     dependantAdapter.PropertyChanged -= this.OtherPropertyChanged;
                  }
                  m_DependantAdapter.Clear();
                  m_DependantAdapter = null;
               }
            }

         }
      }

     
      /// <summary>
      /// Sets the value directly, without executing a command
      /// </summary>
      public void SetValueWithoutCommand(object value)
      { 
         ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(this.AttributeName, value);
      }
   
      /// <inheritdoc cref="Siemens.Automation.Basics.DataBinding.IPropertyBase.ReadOnly" />
      /// <doc>
      /// <summary>
      /// Indicates whether or not it is possible to write to this property.
      /// </summary>
      /// </doc>
      public bool ReadOnly
      {
         get
         {
            // The checks run in this order: disabled, deleted or unsupported, always read-only
            // names, context and library state, Openness export/import, then block-type rules. The
            // first match wins.
            if (!Enable)
                return true;

            if (IsDeleted || (!PropertyAdapterCommonBase.IsSupported(this.IECPLObject)))
                return true;

            // DebugSwitch is never writable through this adapter, whatever the instance state.
            if (PropertyName == "DebugSwitch" || AttributeReadOnly)
               return true;

            // Context and library checks apply only while the instance itself is writable. Outside
            // Openness, a block inside a library environment is read-only.
            if (InstanceReadOnly == false)
            {
               if (CoreObject.Context.IsReadOnly)
               {
                  return true;
               }
               if (!OpnsStaticHelper.IsOpennessModeActive(WorkingContext) && IecplUtilities.IsInsideLibaryEnvironment(CoreObject))
               {
                  return true;
               }
            }
            if (OpnsStaticHelper.OBSpecAttributes(this.DynamicAttributeNameWithPrefix))
            {
               // OB-specific attributes are frozen while Openness export or import runs.
               if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext) && OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext))
               {
                  return true;
               }
            }

            var block = this.BlockBL;

            if (AttributeReadOnly)
            {
               // An attribute marked read-only in the attribute set stays read-only for every
               // block type except FB and FC. Those fall through to the later checks.
               if (block.Blocktype != BlockClass.FB && block.Blocktype != BlockClass.FC)
                  return true;
            }

            // ImplicitRegisterPassing does not work for compiler unit FBs, function, and UDT compiler units (OMS1961)
            if (PropertyName == "ImplicitRegisterPassing")
            {
               var codeBlock = this.IECPLObject as ICodeBlockInternal;
               if (codeBlock != null)
               {
                  // Blocks that cannot use implicit register passing always show the value
                  // read-only. Otherwise only the attribute flag decides.
                  if (!codeBlock.SupportsImplicitRegisterPassing())
                  {
                     return true;
                  }
                  return this.AttributeReadOnly;   // nothing can be changed in the block now but the binding to the front if is still needed for the tooltip
               }
            }
            return this.InstanceReadOnly;
         }
      }

      /// <summary>
      /// Gets type editor of the property with the help of TypeDescriptor
      /// </summary>
      public object TypeEditor
      {
         get
         {
            return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor));
         }
      }

      /// <summary>
      /// Gets\sets the property value, this is the actual content of the cell
      /// But not the string to render to the grid, this is done by 
      /// calling ConvertFrom( ....) implemented in TypeConverter which is called afterwards
      /// </summary>
      /// <remarks>
      /// <para>The acutal string representation of the property value is set by the ConvertFrom() method in TypeConverter</para>
      /// <para>The actual value of the property adapter property value should never be string!</para>
      /// </remarks>
      public object PropertyValue
      {
         get
         {
            object propertyValue = null;

            if (IsDeleted)
               return propertyValue;

            var block = this.BlockBL;
            var cBlock = block as ICodeBlock;

            switch (AttributeName)
            {
            case "DebugSwitch":
               // Non-plus blocks report DebugSwitch as "Off". The value is a string, unlike the
               // other boolean-like entries.
               propertyValue = DebugSwitch.Off.ToString();
               var pcb = block as IPlusCodeBlock;
               if (pcb != null)
               {
                  propertyValue = pcb.DebugSwitch.ToString();
               }
               break;

            case "CompilerSettings":
               // Type references (IsTRef) and blocks without a core object give an empty string
               // instead of exported settings.
               if (block != null && block.CoreObject != null && !block.CoreObject.IsTRef)
               {
                  propertyValue = CompilerSettingsExtensions.ExportCompilerSettings(block);
               }
               else
               {
                  propertyValue = string.Empty;
               }
               break;

            case "ImplicitRegisterPassing":
               // Blocks that are not ICodeBlockInternal report false, which IsDefaultValue then
               // treats as the default.
               propertyValue = false;
               if (block is ICodeBlockInternal)
               {
                  propertyValue = ((ICodeBlockInternal)block).IsGlobal;
               }
               break;
            
            case "LoadMemoryRequirement":
               // "---" means the object is not supported. "n.a." means the controller target is
               // not supported or the length is negative. For example, a length of 512 gives "512
               // Bytes".
               if (!PropertyAdapterCommonBase.IsSupported(this.IECPLObject))
                  propertyValue = "---";
               else
               {
                  if (!ReleaseManagementUtils.IsControllerTargetSupported(block.PLC))
                     propertyValue = "n.a.";
                  else
                  {
                     long length = block.GetLoadMemoryLength();
                     if (length >= 0)
                        propertyValue = length + " Bytes";
                     else
                        propertyValue = "n.a.";
                  }
               }
               break;

            case "WorkMemoryRequirement":
               if (!PropertyAdapterCommonBase.IsSupported(this.IECPLObject))
                  propertyValue = "---";
               else
               {
                  if (!ReleaseManagementUtils.IsControllerTargetSupported(block.PLC))
                     propertyValue = "n.a.";
                  else
                  {
                     // Basic TO blocks always report "0 Bytes" without querying the work memory
                     // length.
                     if (block.IsBasicTOBlock)
                     {
                        propertyValue = 0.ToString() + " Bytes";
                     }
                     else
                     {
                        long length = block.GetWorkMemoryLength();
                        if (length >= 0)
                           propertyValue = length + " Bytes";
                        else
                           propertyValue = "n.a.";
                     }
                  }
               }
               break;

            case "IecCheck":
               propertyValue = block.GetBlockAttribute(BlockAttribute.BLOCK_PROP_STRING_CHECK_IEC);
               break;

            case "BlockLocalErrorHandling":
               propertyValue = block.GetBlockAttribute(BlockAttribute.BLOCK_PROP_STRING_LOCAL_ERROR_HANDLING);
               break;

            case "ToFB_IDB":
               propertyValue = block.GetBlockAttribute(BlockAttribute.BLOCK_PROP_STRING_TO_FB_IDB);

               break;

            case "OB_EventClass":
               IOBEventManager eventManager = InternalUtilities.GetLanguageService<IOBEventManager>((IIECPLObject) block);
               // If the OB event manager service is not available, the value is null.
               propertyValue = eventManager == null ? null : eventManager.GetEventClass(this.CoreObject);
               break;

            case "OB_ConstantName":
               IOBConstantManger constantManager = InternalUtilities.GetLanguageService<IOBConstantManger>( (IIECPLObject)block);
               if (constantManager != null)
               {
                  IBLTag tag = constantManager.GetConstantTag(this.CoreObject);
                  // If a constant tag exists, its name is used. Otherwise the name comes from the
                  // expando data, or an empty string when there is none.
                  if (tag != null)  // avoid unnecessary value changed event on the object frame of block by returning the attribute value directly
                  {
                     propertyValue = tag.Name;
                  }
                  else
                  {
                     // if no tag given, than check the name in the expando data. 
                     // It is definitively different to the standard method because of errors during post build processing, there the OFObject is used
                     IGenericAttributeSet pbAttribs = CoreObject.GetIECPLExpandoData();
                     if (pbAttribs != null)
                     {
                        propertyValue = pbAttribs.GetAttribute("OB_ConstantName");
                     }
                     else
                     {
                        propertyValue = string.Empty;

                     }
                     // A block without a constant tag becomes read-only as a side effect of
                     // reading the value. Nothing in this getter sets it back.
                     InstanceReadOnly = true;
                  }
               }
               break;

            case "GlobalEnabler":
               // A null core object means the code block is still being created, so there is no
               // supervision info to read.
               if (cBlock.CoreObject == null)
               {
                  propertyValue = string.Empty;
               }
               else
               {
                  Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL.IOperandContainer globalEnabler = cBlock.GetSupervisionFbInfos()
                        ?.GlobalEnabler;
                  propertyValue = globalEnabler == null ? string.Empty : globalEnabler.DisplayString;
               }
               break;
            case "SupervisionCategoriesString":
               propertyValue = string.Empty;
               if (cBlock.CoreObject == null)
               {
                  // no value if creating a code block core object
                  break;
               }
               ICategoryPropertiesRepository repository = cBlock.GetSupervisionFbInfos()?.CategoryPropertiesRepository;
               if (repository == null)
               {
                  break;
               }
               // Each category is written as "nr:ack;enabler;displayClass|". For example, category
               // 2 with only display class 1 gives "2:;;1|". Categories with no operands and
               // display class 0 (";;0") are left out. With no categories left, the result is an
               // empty string.
               foreach (int catNr in repository.GetExistingCategories())
               {
                  ICategoryProperties categoryProperties = repository.GetCategoryProperties(catNr);
                  string category = string.Empty;
                  if (categoryProperties.AcknowledgementOperand != null)
                     category += categoryProperties.AcknowledgementOperand.DisplayString;
                  category += ";";
                  if (categoryProperties.CategoryEnabler != null)
                     category += categoryProperties.CategoryEnabler.DisplayString;
                  category += ";" + (int)categoryProperties.DisplayClass;
                  if (category != ";;0")
                     propertyValue += catNr.ToString() + ":" + category + "|";
               }
               break;
            }
            return propertyValue;
         }
         set
         {
            // All writes go through the command processor, so they can be undone.
            // SetValueWithoutCommand is the way around this.
            CommandProcessor.ExecuteSetPropertyCommand(this, value, new ICoreObject[] {CoreObject});
         }
      }

      /// <inheritdoc cref="Siemens.Automation.Basics.DataBinding.IPropertyBase.TypeConverter" />
      /// <summary>
      /// Gets the type converter which is used to convert the data
      /// </summary>
      public TypeConverter TypeConverter
      {
         get
         {

            // Spezialfälle haben einen eigenen PropertyDescriptor
            if (
               AttributeName == "BlockLocalErrorHandling" ||
               AttributeName == "ImplicitRegisterPassing")
            {
               // These two attributes use this adapter's own ConvertTo, which shows the boolean as
               // yes/no text.
               return this;
            }

            return TypeDescriptor.GetConverter(m_Type);
         }
      }

      /// <inheritdoc cref="Siemens.Automation.Basics.DataBinding.IPropertyBase.PropertyOwner" />
      /// <doc>
      /// <summary>
      /// Returns the object holding the property.
      /// </summary>
      /// </doc>
      public object PropertyOwner
      {
         get
         {
            return this.CoreObject;
         }
      }

      /// <summary>
      /// Gets the type of the property
      /// </summary>
      public Type PropertyType
      {
         get
         {
            return this.m_Type;
         }
      }

      /// <summary>
      /// Gibt die anzuzeigenden Eigenschaften zurück, die im dynamischen Dialog als Zeile erscheinen
      /// </summary>
      public bool Browsable
      {
         get
         {
            // Implicit register passing is hidden for OBs. Every other attribute is always
            // browsable.
            if( this.AttributeName == "ImplicitRegisterPassing"
               && IecplUtilities.GetIECPLObject(CoreObject).Blocktype == BlockClass.OB)
            {
               return false;
            }
            return true;
         }
      }

      /// <inheritdoc cref="Siemens.Automation.Basics.DataBinding.IPropertyBase.PropertyName" />
      /// <doc>
      /// <summary>
      /// Returns the name of the property.
      /// </summary>
      /// </doc>
      public string PropertyName
      {
         get
         {
            return this.AttributeName;
         }
      }

      /// <summary>
      /// Info if the property is enabled
      /// </summary>
      public bool Enable
      {
         get
         {
            // A deleted object reports itself as enabled. ReadOnly still returns true for it
            // through the IsDeleted check.
            if (IsDeleted)  // OMS1281
               return true;

            // Eine IECObjekt, das aufgrund fehlender Berechtigungen nur mit READ(ONLY) akzessiert wird, ist in OF Meta model mit NoWriteAccess gekennzeichnet.
            // Hat ein solches IEC Objekt Unterobjekte, die mit READ\WRITE zugänglich sind, zB Aktionen unter Bausteinen, so soll man nur noch die speziellen
            // Felder ändern dürfen, die im OF Meta Schema mit NoWriteAccess=False gekennzeichnet sind. Dazu setzen wir bei der Creation des IECObjekt die 
            // (runtime only)Eigenschaft "IsKnowHowProtected" auf True, wenn der User kein "WRITE" Zugriff auf das IECObject hat.
            if (IECPLObject.IsKnowHowProtected || IECPLObject.IsSystem)
            {
               // Know-how protected or system blocks can only be edited while their protection
               // state is unlocked.
               if (!((IBlockInternal)IECPLObject).CurrentProtectionState.IsUnlocked)
                  return false;
            }

            // Locked library instances are never editable.
            if (IECPLObject.IsLockedInstanceOfLibraryUserType)
               return false;

            // Datentypen und Instanzen in einer Bibliothek
            if (IecplUtilities.IsInsideTypeLibrary(CoreObject))
               return false;

            return InstanceReadOnly == false;
         }
      }

      /// <summary>
      /// Validates the input value
      /// </summary>
      /// <remarks>
      /// This method validates the value entered to the grid.
      /// </remarks>
      public bool ValidateValue( object inputValue,
         ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo )
      {
         // The error info is reset first, so an earlier failure does not linger when this value
         // passes.
         this.SetErrorInfo(errorInfo, ErrorState.Ok, null);

         if (inputValue is string && this.AttributeName == "OB_ConstantName")
         {
            IOBConstantManger manager = InternalUtilities.GetLanguageService<IOBConstantManger>(this.IECPLObject);
            if (manager != null)
            {
               // The trimmed name is checked for emptiness, but the untrimmed input goes to
               // ValidateConstantTagName.
               string name = inputValue.ToString().Trim();
               if (string.IsNullOrEmpty(name))
               {
                  this.SetErrorInfo(errorInfo, "BL_INVALID_BLOCKNAME");
                  return false;
               }

               string msg = string.Empty;
               if (!manager.ValidateConstantTagName(this.CoreObject, (string)inputValue, ref msg))
               {
                  this.SetErrorInfo(errorInfo, ErrorState.Error, msg);
                  return false;
               }

               // The maximum length is read from the "Length" constraint of the core "Name"
               // attribute of the code block type. If that value does not parse, the limit is 0,
               // so every non-empty name fails.
               var objectType = this.CoreObject.Context.Meta.GetObjectType(CodeBlockData.FullName);

               if (objectType != null)
               {
                  var attributeSetInfo = objectType.AttributeSets[typeof(ICoreAttributes).FullName];

                  if (attributeSetInfo != null)
                  {
                     var attributeInfo = attributeSetInfo.Attributes["Name"];

                     if (attributeInfo != null)
                     {
                        Int32.TryParse(attributeInfo.Constraints["Length"].Value, out int nameLength);
                        if (nameLength < name.Length)
                        {
                           this.SetErrorInfo(errorInfo, "BL_STRING_TOO_LONG");
                           return false;
                        }
                     }
                  }
               }
            }
         }

         // OM S747:
         //  Prüfung, ob in dieser Methode noch normale Generatorzeichen vorkommen - bis jetzt 
         //  ist für den Fall kein Constraint für die entsprechenden AttributeNames vorhanden
         //  Alle Generatorzeichen < 32 sind nicht erlaubt.
         if (m_Constraint == Constraints.Null)
         {
            if (this.AttributeName == "OB_ConstantName")
            {
               m_Constraint = Constraints.TryGetConstraint("Name", false);
            }
            else
            {
               m_Constraint = null;
            }
         }

         // Workflow: If an empty value enters in grid it is handled special
         if ((inputValue is string) && (m_Constraint != null))
         {
            ConstraintFailure fail = m_Constraint.Validate(inputValue);
            // The error state is reset again before the character check reports its own result.
            this.SetErrorInfo(errorInfo, ErrorState.Ok, null);
            if (fail != ConstraintFailure.Success)
            {
               this.SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_IN_STRING");
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Gets a service container used by the PropertyAdapter
      /// </summary>
      /// <param name="serviceType"></param>
      /// <returns></returns>
      public object GetService(Type serviceType)
      {
         if (serviceType == typeof(IPropertyAdapter))
            return this;

         if (serviceType == typeof(IPropertyValidateValue))
            return this;

         if (serviceType == typeof(IPropertyDefaultValue))
            return this;

         return null;
      }

      /// <summary>
      /// Fires the change event
      /// </summary>
      /// <param name="eventArgs"></param>
      public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
      {
         if (m_PropertyChangedEvent == null)
            return;

         // Without explicit arguments, listeners receive the shared visualization-changed
         // arguments.
         m_PropertyChangedEvent(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
      }

      /// <inheritdoc cref="Siemens.Automation.Basics.DataBinding.IPropertyBase.Caption" />
      /// <doc>
      /// <summary>
      /// Returns a localized caption string for property.
      /// </summary>
      /// </doc>
      public MultiLanguageString Caption
      {
        get
        {
           return new MultiLanguageString("");
        }
      }
      public bool IsAccessValid(string accessPrefix)
      {
         // Memory requirement and DebugSwitch attributes can also be reached through the generic
         // block prefix, not only through the plus code block prefix.
         if (AttributeName == "LoadMemoryRequirement" && accessPrefix == "PlcLanguages.BlockLogic.Block")
            return true;

         if(AttributeName== "DebugSwitch" && accessPrefix == "PlcLanguages.BlockLogic.Block")
         {
            return true;
         }

         if (AttributeName == "WorkMemoryRequirement" && accessPrefix == "PlcLanguages.BlockLogic.Block")
            return true;

         string prefix = m_AccessPrefix;
         // This is the accepted short form: the access prefix plus the attribute set type name.
         // For example, "PlcLanguages.BlockLogic.PlusCodeBlock.<SetName>". The set type's full
         // name is accepted as well.
         if (m_AttributeSetType != null)
            prefix += "." + m_AttributeSetType.Name;
         if (prefix.CompareTo(accessPrefix) == 0)
            return true;

         if (m_AttributeSetType == null)
            return false;

         prefix = m_AttributeSetType.FullName;
         if (prefix.CompareTo(accessPrefix) == 0)
            return true;
         return false;
      }

      public string AccessPrefix
      {
         get
         {
            return m_AccessPrefix;
         }
         set
         {
            m_AccessPrefix = value;
         }
      }

      public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
      {
         messageCell = null;
         return true;
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
         return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value,
                        destinationType, base.ConvertTo);
      }

      public bool IsDefaultValue
      {
         get
         {
            bool isDefaultValue = false;
            switch (AttributeName)
            {
            case "BlockLocalErrorHandling":
            case "IecCheck":
            case "ImplicitRegisterPassing":
               // Only these three boolean attributes can be default, and only when their value is
               // false. The cast assumes PropertyValue returns a bool for them.
               isDefaultValue = (bool)PropertyValue == false;
               break;
            }
            return isDefaultValue;
         }
      }

      public override string DynamicAttributeNameWithPrefix
      {
         get
         {
            // Spezialfall LoadMemoryRequirement
            if (this.m_AttributeSetType == null)
               return m_AccessPrefix + '.' + this.AttributeName;
            return m_AccessPrefix + '.' + this.m_AttributeSetType.Name + '.' + this.AttributeName;
         }
      }

      public override string GetName()
      {
         switch (AttributeName)
         {
         // Both the prefixed and the bare attribute name map to the same public name.
         case "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass":
         case "OB_EventClass":
            return "EventClass";
         case "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName":
         case "OB_ConstantName":
         return "ConstantName";
         default:
            return base.GetName();
         }
      }

      public override IPublicationProvider WritePublicationProvider()
      {
         switch (AttributeName)
         {
         case "OB_ConstantName":
            // OB_ConstantName is published only for engineering versions above V15_00. Older
            // versions fall through to SystemDataExchange below the switch.
            if (EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) > 0)
               return PublicationProvider.Published;
            break;
         case "OB_EventClass":
            return PublicationProvider.SystemDataExchange;
         //OM S-670049: Attribute as Openness attribute publishable
         case "IsIECCheckEnabled":
         case "SetENOAutomatically":
            return PublicationProvider.PublishedDataExchange;
         default:
            return base.WritePublicationProvider();
         }
         return PublicationProvider.SystemDataExchange;
      }

      public override bool IsDynamicAttribute(string attributeName)
      {
         if(attributeName == "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName"
            || attributeName == "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass")
         {
            IIECPLObject iec = IECPLObject;
            // The OB constant name and event class are dynamic attributes only on plus PLCs, only
            // for OB blocks, and only from V15_00 onwards.
            return EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V15_00) >= 0 
               && iec.PLC.IsPlusPLC && iec.Blocktype == BlockClass.OB;
         }
         return base.IsDynamicAttribute(attributeName);
      }

      private void OtherPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
      {
         e.UpdateControlState = true;
         FirePropertyChangedEvent(e);
      }
   }

   #endregion
}
