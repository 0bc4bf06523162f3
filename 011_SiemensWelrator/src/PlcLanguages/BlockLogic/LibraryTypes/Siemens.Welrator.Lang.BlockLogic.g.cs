using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Check;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Dom;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Expression;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Expression.L4E;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.GlobalConstants;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Import;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Patches;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.ProductCatalog;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Resource;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Statement.L4S;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Statement.L4S.Diff;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Statement.L4S.Visitors.L4SVisitor;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.TypedView;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Types;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.Versioning;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Expressions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Firmware;
using Siemens.Welrator.PlcLanguages.BlockLogic.FlowOfControl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Statements;
using Siemens.Welrator.PlcLanguages.BlockLogic.VariableDefinition;
using Siemens.Welrator.PlcLanguages.BlockLogic.View;
using Siemens.Welrator.PlcLanguages.BlockLogic.Global;
using Siemens.Welrator.PlcLanguages.BlockLogic.Global.Elements;
using Siemens.Welrator.PlcLanguages.BlockLogic.Global.Predefined;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.SimpleExpression;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
#region 'UserDataTypeLibraryConformanceProvider' Class

   public sealed class UserDataTypeLibraryConformanceProvider
      : LibraryConformanceProviderBase
      , ILibraryConformanceProviderBase
   {
      public UserDataTypeLibraryConformanceProvider(IUserDataType iecplObject
                                                    , ILibraryTypeHelperFacade libraryTypeHelperFacade = null)
                                                    : base(iecplObject
                                                          , libraryTypeHelperFacade)
      {
      }

      public bool HasErroneousSupervision => CheckHasErroneousSupervision();

      private Lang.ProDiagSv.DOLInternal.Services.ISupervisionManager SupervisionManager
         => m_SupervisionManager ?? (m_SupervisionManager = IECPLObject.DlcLocater().TryLoadDlc<Lang.ProDiagSv.DOLInternal.Services.ISupervisionManager>("Siemens.Welrator.Lang.ProDiagSv.DOL.Services.SupervisionManager"));

      private Lang.ProDiagSv.DOLInternal.Services.ISupervisionManager m_SupervisionManager;

      public override LibraryConformanceState LibraryConformance
      {
         get
         {
            LibraryConformanceState libraryConformanceState = LibraryConformanceState.None;
            if (IECPLObject.PLC.IsClassicPLC)
            {
               libraryConformanceState = IECPLObject.CoreObject.GetExpandoAttribute<LibraryConformanceState>("LibraryConformance");
            }
            else
            {
               var loadableBinary = IECPLObject.LoadableBinary;
               if (loadableBinary is not null)
               {
                  libraryConformanceState = loadableBinary.LibraryConformance;
                  if (CheckHasErroneousSupervision())
                  {
                     libraryConformanceState |= LibraryConformanceState.HasErroneousSupervision;
                  }
               }
            }
            return libraryConformanceState;
         }
         set
         {
            if (IECPLObject.PLC.IsClassicPLC)
            {
               IECPLObject.CoreObject.SetExpandoAttribute("LibraryConformance", (int)value);
            }
            else
            {
               var loadableBinary = IECPLObject.LoadableBinary;
               if (loadableBinary is not null)
               {
                  loadableBinary.LibraryConformance = value;
               }
            }
         }
      }

      public override void UpdateLibraryConformance(bool refreshWithUpToDate = false)
      {
         LibraryConformanceState libraryConformanceState = LibraryConformanceState.None;
         if (!CheckIsUpToDate())
         {
            if(refreshWithUpToDate)
            {
               LibraryConformance = libraryConformanceState; // return early as there is nothing unsafe or unsupported if the type is not in sync
               return;
            }
            libraryConformanceState |= LibraryConformanceState.NotUpToDate;
         }
         if (!CheckIsSupported())
         {
            libraryConformanceState |= LibraryConformanceState.NotSupported;
         }
         if (CheckIsLibraryElement())
         {
            libraryConformanceState |= LibraryConformanceState.LibraryElement;
         }
         if (CheckVersionHasDifferentNamespaceThanTheType())
         {
            libraryConformanceState |= LibraryConformanceState.DifferentLibraryVersionUsed;
         }
         if (CheckHasAccessToGlobalConstant(out var hasMixedVisibilty))
         {
            libraryConformanceState |= LibraryConformanceState.HasAccessToSafeAndUnsafeGlobalConstants;
            if (hasMixedVisibilty)
            {
               libraryConformanceState |= LibraryConformanceState.HasIndirectAccessToSafeAndUnsafeGlobalConstantViaInterface;
            }
         }
         else
         {
            if (CheckHasAccessToGlobalConstantInInterfaceOfExternalInterfaceDependency())
            {
               libraryConformanceState |= LibraryConformanceState.HasIndirectAccessToSafeAndUnsafeGlobalConstantViaInterface;
            }
         }
         if (libraryConformanceState == LibraryConformanceState.None)
            libraryConformanceState = LibraryConformanceState.NeitherAvailableNorMarkedAsLibraryElement; // there was no state computed. Therefore the type is safe and supported
         LibraryConformance = libraryConformanceState;
      }

      private bool CheckHasErroneousSupervision()
      {
         if (IECPLObject.PLC.IsPlusPLC && SupervisionManager != null)
         {
            var supervisions = SupervisionManager.GetUdtTypeSupervisionsForUdt(IECPLObject.CoreObject);
            foreach (var supervision in supervisions)
            {
               var errors = supervision.SupervisionSyntaxCheckMediator.CheckSupervision(supervision);
               foreach (var error in errors)
               {
                  if (error.ErrorState != Automation.Basics.DataBinding.ErrorState.NoError)
                  {
                     return true;
                  }
               }
            }
         }
         return false;
      }
   }
   #endregion
}
