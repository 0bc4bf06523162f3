using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.ICoreObjects;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency
{
   /// <summary>
   /// Framework implementation of check destination classes.
   /// </summary>
   [Obsolete( "no implementation since 2015. Drop this class.", false )]
   sealed class CheckBlockVersusTarget : ICheckBlockVersusTarget
   {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="splCoreObject">the editable block</param>
      public CheckBlockVersusTarget( Automation.ObjectFrame.ICoreObject splCoreObject )
      {
         // Keeps the block that both checks read its PLC from.
         this.m_SplCoreObject = splCoreObject;
      }

      /// <summary>
      /// Return true if we have to check directories after controller target has changed.
      /// </summary>
      /// <returns>boolean</returns>
      bool ICheckBlockVersusTarget.DoCheckOnControllerTargetChanged()
      {
         // A check is needed for classic PLCs, and for other PLCs only when binding is supported.
         VELVOTROInfo targetInfo = m_SplCoreObject.GetIECPLObject().PLC;
         return targetInfo.IsClassicPLC || IsBindingSupported( targetInfo );
      }

      /// <summary>
      /// Return true if we have to check directories after compiling an editable company block.
      /// </summary>
      /// <returns>boolean</returns>
      bool ICheckBlockVersusTarget.DoCheckAndReportErrorAfterCompile( IFeedbackContext feedbackContext )
      {
         // This is always true, so every call clears the controller-target-changed flag and
         // reports an error.
         var errorOccurred = true;

         if ( errorOccurred )
         {
            InternalUtilities.SetControllerTargetChanged( m_SplCoreObject.GetIECPLObject(), false );
         }

         return errorOccurred;
      }

      /// <summary>
      /// Is binding support.
      /// </summary>
      /// <param name="plc">The VELVOTROInfo</param>
      /// <returns>boolean</returns>
      private static bool IsBindingSupported( VELVOTROInfo plc )
      {
         // Throws ArgumentNullException when plc is null.
         if ( null == plc )
         {
            throw new ArgumentNullException( "plc" );
         }
         IFeatureSetProvider featureSetService = plc.FeatureSetProvider;
         // When the feature set reports an error, or no internal feature set is found, binding
         // counts as unsupported.
         if ( FeatureSetError.None == featureSetService.GetFeatureSetError() )
         {
            IInternalFeatureSet featureSet = featureSetService.GetFeatureSet<IInternalFeatureSet>();
            if ( null != featureSet )
            {
               return featureSet.IsBindingSupported();
            }
         }
         return false;
      }

      #region fields
      /// <summary>
      /// The core object
      /// </summary>
      private Automation.ObjectFrame.ICoreObject m_SplCoreObject;
      #endregion fields
   }
}
