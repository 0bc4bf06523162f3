using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.DOL.Support
{
   /// <summary>
   /// Static helpers that check block properties before they are accepted. Each validator returns
   /// null when the value is acceptable, and otherwise returns the error text, logging it only when
   /// a feedback context is given.
   /// </summary>
   internal static class BlockAttributeValidationSupport
   {


      #region Block name
      /// <summary>
      /// Validate current block property (Name)
      /// </summary>
      /// <param name="iecplObject">Current block</param>
      /// <param name="feedback">Error feedback</param>
      /// <returns>true - No error, false - Error occurred</returns>
      public static bool ValidateBlockName(
         IIECPLObject iecplObject,
         IFeedbackContext feedback )
      {
         // A missing block counts as valid, so a caller holding no block is never shown an error.
         if
            ( null == iecplObject )
         {
            return true;
         }

         // The overload without a value checks the block's current name.
         MultiLanguageString err = ValidateBlockName( iecplObject );
         if
            ( null == err )
         {
            return true;
         }

         // Without a feedback context the error is only reported through the false result and
         // nothing is logged.
         if ( null != feedback )
         {
            // Error was not checked until now. Log and return error.
            ICommandProcessor commandProcessor = iecplObject.PLC.Services.Get<ICommandProcessor>();
            // PropertyName picks the field the properties dialog focuses when the user follows the
            // logged error.
            NameObjectCollection parameters = new NameObjectCollection { { "PropertyName", "Name" } };
            ILocationNavigator navigator = new CommandLocationNavigator(
               commandProcessor.CreateCommand( "IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog",
               new[] { iecplObject.CoreObject }, parameters ) );

            LogValidationError( feedback, err, "TooltipName", navigator );
         }

         return false;
      }

      /// <summary>
      /// Validate property (Name) in context of parent object
      /// </summary>
      /// <param name="iecplObject">object for look up context</param>
      /// <param name="inputValue">null or Name to validate</param>
      /// <returns>null or error</returns>
      public static MultiLanguageString ValidateBlockName(
         IIECPLObject iecplObject,
         object inputValue = null )
      {
         //null-pattern is used to differentiate between the given value
         string name = null == inputValue ? iecplObject.Name : inputValue as string;

         // This runs before any length or character check, because those checks would fail on a
         // null name.
         if ( String.IsNullOrEmpty( name ) )
         {
            return GetFeedback( "BL_INVALID_BLOCKNAME" );
         }

         // The namespace check is skipped for blocks that do not offer INamespaceEntity.
         INamespaceEntity namespaceEntity = iecplObject.GetService<INamespaceEntity>();
         if ( null != namespaceEntity )
         {
            // This checks the candidate name in the entity's current namespace. Of the
            // validator's results, only a namespace violation ends validation here.
            var iNameConstraintValidationResult = iecplObject.DlcLocater()
               .TryLoadDlc<Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint.INameConstraintFactory>
                  ("Lang.Platform.Namespaces.NameConstraintFactory")
                  .CreateValidatorInstance()
                  .ValidateEntityNameInNamespace (
                     name,
                     namespaceEntity.Namespace,
                     null);

            if (Siemens.Welrator.Lang.Platform.DOLInternal.ErrorEnum.NamespaceViolation ==
                iNameConstraintValidationResult.ErrorEnum)
            {
               return (MultiLanguageString)iNameConstraintValidationResult.ErrorDescription;
            }
         }

         // A name of exactly 125 characters is accepted and one of 126 is rejected. The limit is
         // also passed into the message text.
         const int MaxNameLength = 125;
         if ( MaxNameLength < name.Length )
         {
            return GetFeedback( "BL_NAME_TOO_LONG", MaxNameLength );
         }

         MultiLanguageString errMessage;
         if ( Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars
            ( name, out errMessage ) )
         {
            return errMessage;
         }

         // Uniqueness is tested against the Name attribute of the code block type in the name
         // service, so a clash with another object of that scope reports BL_OBJECT_ALREADY_EXIST.
         ICoreObject co = iecplObject.CoreObject;
         IAttributeInfo attributeInfo = co.Context.Meta
            .GetObjectType( CodeBlockData.TypeId ).AttributeSets[typeof( ICoreAttributes ).FullName].Attributes["Name"];
         NameServiceResult result = iecplObject.PLC.Services.Get<INameService>().IsUniqueValue
            ( co, attributeInfo, name );

         if ( ReturnCode.NotUnique == result.Return )
         {
            return GetFeedback( "BL_OBJECT_ALREADY_EXIST" );
         }

         return null;
      }
      #endregion Block name


      #region Block number
      /// <summary>
      /// Validate property (Number) in context of parent object
      /// </summary>
      /// <param name="iecplObject">Current block</param>
      /// <param name="feedback">Error feedback</param>
      /// <param name="inputValue">Number to validate</param>
      /// <returns>null or error</returns>
      [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
      public static MultiLanguageString ValidateBlockNumber(
         IIECPLObject iecplObject,
         IFeedbackContext feedback,
         object inputValue = null )
      {
         // A missing block, or a DB.CPU block, is never validated and always passes.
         if ( null == iecplObject || iecplObject.Subtype == "DB.CPU" )
         {
            // do not verify DB.CPU cause it is read-only...
            return null;
         }

         //null-pattern is used to differentiate between the given value
         int number = null == inputValue ? iecplObject.Number : (int)inputValue;
         // A given value is the number, so the name passed to the message is always the stored
         // name.
         string name = iecplObject.Name;

         BlockClass blockType = iecplObject.Blocktype;

         VELVOTROInfo info = iecplObject.PLC;
         BlockClass bt = iecplObject.Blocktype;

         // On plus PLCs an OB's number is checked against its OB type alone. If the OB type is
         // missing, the number is rejected.
         if ( bt == BlockClass.OB && info.IsPlusPLC )
         {
            IOBType obType = ((IOnlinePlusCodeBlock)iecplObject).OBData?.OBType;
            if ( obType != null && obType.IsValidNumber( number ) )
            {
               return null;
            }
            // No navigator is passed, so logged number errors have no jump to the dialog.
            return LogValidationError
               ( feedback, "BL_INVALID_OB_BLOCK_NUMBER", "TooltipNumber", null, number );
         }
         else if ( info.MDD.EditAttributes.IsSupported( bt, number ) ) // MDD check
         {
            return null;
         }
         return LogValidationError
            ( feedback, "BL_INVALID_NUMBER", "TooltipNumber", null, name, blockType, number );
      }
      #endregion Block number


      #region Block attributes
      /// <summary>
      /// Check the "DBAccessibleFromOPCUA" property is not set to false if its target
      /// is not compatible
      /// </summary>
      /// <param name="plusDB">DB to check</param>
      /// <param name="feedback">error feedback</param>
      /// <param name="inputValue">desired DB property</param>
      /// <returns>null or error</returns>
      public static MultiLanguageString ValidateDBAccessibleFromOPCUA(
         IPlusDataBlock plusDB,
         IFeedbackContext feedback,
         object inputValue = null )
      {
         // A missing DB is treated as valid.
         if ( null == plusDB )
         {
            return null;
         }

         bool isChecked = null == inputValue ? plusDB.DBAccessibleFromOPCUA : (bool)inputValue;

         IInternalFeatureSet featureSet = plusDB.PLC.GetFeatureSet<IInternalFeatureSet>();
         // Leaving the flag on is always allowed. Turning it off is only rejected when the PLC
         // lacks the OPC UA language feature.
         if ( isChecked || featureSet.IsLanguageFeatureSupported( LanguageFeature.Opcua ) )
         {
            return null;
         }

         ICommandProcessor commandProcessor = plusDB.PLC.Services.Get<ICommandProcessor>();
         NameObjectCollection parameters = new NameObjectCollection { { "PropertyName", "DBAccessibleFromOPCUA" } };
         ILocationNavigator navigator = new CommandLocationNavigator(
            commandProcessor.CreateCommand( "IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog",
            new[] { plusDB.CoreObject }, parameters ) );

         return LogValidationError
            ( feedback, "UNCHECKING_DB_ACCESSIBILITY_NOT_SUPPORTED",
               "TooltipDBAccessibleFromOPCUA", navigator );
      }

      /// <summary>
      /// Check the "DBAccessibleFromWebserver" property is not set to false if its
      /// target is not compatible
      /// </summary>
      /// <param name="plusDB">DB to check</param>
      /// <param name="feedback">error feedback</param>
      /// <param name="inputValue">desired DB property</param>
      /// <returns>null or error</returns>
      public static MultiLanguageString ValidateDBAccessibleFromWebserver(
         IPlusDataBlock plusDB,
         IFeedbackContext feedback,
         object inputValue = null )
      {
         if ( null == plusDB )
         {
            return null;
         }

         bool isChecked = null == inputValue ? plusDB.DBAccessibleFromWebserver : (bool)inputValue;

         IInternalFeatureSet featureSet = plusDB.PLC.GetFeatureSet<IInternalFeatureSet>();
         // The rule is the same as for OPC UA, but it is gated by the DBAccessibleFromWebServer
         // feature.
         if ( (isChecked) || featureSet.IsLanguageFeatureSupported( LanguageFeature.DBAccessibleFromWebServer ) )
         {
            return null;
         }

         ICommandProcessor commandProcessor = plusDB.PLC.Services.Get<ICommandProcessor>();
         NameObjectCollection parameters = new NameObjectCollection
         {
            { "PropertyName", "DBAccessibleFromWebserver" }
         };
         ILocationNavigator navigator = new CommandLocationNavigator(
            commandProcessor.CreateCommand( "IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog",
            new[] { plusDB.CoreObject }, parameters ) );

         // This caption id is the property name itself, not a Tooltip id as in the other
         // validators.
         return LogValidationError
            ( feedback, "UNCHECKING_DB_ACCESSIBILITY_WEBSERVER_NOT_SUPPORTED",
               "DBAccessibleFromWebserver", navigator );
      }

      /// <summary>
      /// Checks that the copy protection chosen for a code block can be bound on the target PLC.
      /// Returns null or the error text.
      /// </summary>
      public static MultiLanguageString ValidateCopyProtectionAssignment( IPlusCodeBlock plusCodeBlock,
                                                                IFeedbackContext feedback,
                                                                object inputValue = null )
      {
         if ( null == plusCodeBlock )
         {
            return null;
         }

         IGeneralBindingData generalBindingData = ((Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlockInternal)plusCodeBlock).GeneralBindingData;
         // A given value is cast to BindingMode, while the assignment check below always
         // reads the stored binding data.
         bool copyProtectionModeChecked = null != inputValue
            ? BindingMode.NoBinding != (BindingMode)inputValue
            : BindingMode.NoBinding != generalBindingData.CopyProtectionMode;

         if ( !copyProtectionModeChecked )
         {
            // this validation logic handles only the case when copy protection mode is checked
            return null;
         }

         IInternalFeatureSet featureSet = plusCodeBlock.PLC.GetFeatureSet<IInternalFeatureSet>();
         // When the PLC supports dynamic binding with a password, only a dynamic assignment
         // without a defined password is an error.
         if ( featureSet.IsDynamicBindingWithPasswordSupported() )
         {
            if ( !ManageCopyProtectionBase.IsCopyProtectionPasswordDefined( plusCodeBlock ) &&
               AssignSerialNumber.Dynamic == generalBindingData.CopyProtectionAssignment )
            {
               return LogValidationError( feedback, "BL_COPYPROTECTION_EMPTY_PASSWORD", "CopyProtection" );
            }

            return null;
         }

         // With plain dynamic binding support there is nothing more to check.
         if ( featureSet.IsDynamicBindingSupported() )
         {
            return null;
         }

         // we do not have support for dynamic binding at all
         return LogValidationError( feedback, "BL_ERROR_BINDING_AUTO", "CopyProtection" );
      }
      #endregion Block attributes

      // ***********************************************************************

      #region Helper methods
      /// <summary>
      /// Log validation error
      /// </summary>
      /// <param name="feedback">error feedback context</param>
      /// <param name="msgId">message id or input string</param>
      /// <param name="captionId">caption id</param>
      /// <param name="locNavigator">navigation target</param>
      /// <param name="msgArgs">aditional message arguments</param>
      /// <returns>validation error</returns>
      private static MultiLanguageString LogValidationError(
         IFeedbackContext feedback,
         string msgId,
         string captionId,
         ILocationNavigator locNavigator = null,
         params object[] msgArgs )
      {
         // The message id and its arguments are resolved into localized text first, so both
         // overloads log the same way.
         MultiLanguageString errorText = GetFeedback( msgId, msgArgs );
         return LogValidationError( feedback, errorText, captionId, locNavigator );
      }

      /// <summary>
      /// Log validation error
      /// </summary>
      /// <param name="feedback">error feedback context</param>
      /// <param name="errorText">error message text</param>
      /// <param name="captionId">caption id</param>
      /// <param name="locNavigator">navigation target</param>
      /// <returns>validation error</returns>
      private static MultiLanguageString LogValidationError(
         IFeedbackContext feedback,
         MultiLanguageString errorText,
         string captionId,
         ILocationNavigator locNavigator = null )
      {
         // With no feedback context the text is returned without logging, so callers can use the
         // result to decide validity.
         if (null == feedback)
         {
            return errorText;
         }



         MultiLanguageString category = GetCaption( captionId );
         var cellParam = new MessageCellParameters( locNavigator, category, errorText );
         // Permanent display keeps the entry in the feedback list, and the cell parameters carry
         // the jump target.
         feedback.Log( "FeedbackBlocklogic", "BL_VALIDATION_ERROR",
            Automation.CommonServices.DisplayStrategy.Permanent, cellParam );

         return errorText;
      }

      /// <summary>
      /// Get message string
      /// </summary>
      /// <param name="msgId">message id</param>
      /// <param name="msgArgs">aditional message arguments</param>
      /// <returns>message text</returns>
      internal static MultiLanguageString GetFeedback( string msgId,
         params object[] msgArgs )
      {
         // Message ids resolve against the FeedbackBlocklogic resources in the BlockLogic
         // assembly.
         return new MultiLanguageString( msgId, "Siemens.Simatic.Lang.BlockLogic",
            "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic", msgArgs );
      }

      /// <summary>
      /// Get block dialogue caption
      /// </summary>
      /// <param name="captionId">caption id</param>
      /// <returns>message text</returns>
      internal static MultiLanguageString GetCaption( string captionId )
      {
         // Caption ids resolve against the PropertiesNames resources, a different table from the
         // messages.
         return new MultiLanguageString( captionId, "Siemens.Simatic.Lang.BlockLogic",
            "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames" );
      }
      #endregion Helper methods
   }
}
