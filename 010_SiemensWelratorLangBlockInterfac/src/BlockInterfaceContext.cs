/*
 * Holds process-wide flags that tell BlockInterface code which operation is in progress. Some
 * flags are read live from the migration, library-generation, project-convert and unit-test
 * contexts. Others are switched on by scope methods that return an IDisposable: each one sets its
 * flag only when the flag is still clear, and passes OnDispose.Invoke a lambda that clears it
 * again. A nested call made while the flag is already set gets a do-nothing disposer, so only the
 * outermost scope resets the flag. All state is static, so every caller in the process sees the
 * same values.
 */
using System;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;

using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.BlockInterface
{
   /// <summary>
   /// Context for additional BlockInterface state
   /// </summary>
   internal static class BlockInterfaceContext
   {
      /// <summary>
      /// Set only through IgnoreCreateSysLibState; while it is true, a running library generation
      /// is masked and IsCreateSysLibActive reads false.
      /// </summary>
      static bool s_IgnoreCreateSysLibState;

      public static bool IsClassicMigrationActive
      {
         get { return ActionContextOfInterface<ClassicMigrationContext, IImportContext>.IsActive; }
      }

      public static bool IsCreateSysLibActive
      {
         // Example: with library generation running and no ignore scope open this is true; inside
         // an IgnoreCreateSysLibState scope it is false.
         get { return !s_IgnoreCreateSysLibState && ApplicationContext<PlcLibraryGeneration>.IsRunning; }
      }

      public static bool IsProjectConvertActive
      {
         get { return GlobalContext.CurrentContext == OperationContext.ProjectConvert; }
      }

      public static bool IsTransactionActive { get; private set; }

      public static bool IsBuildActive { get; private set; }

      public static bool IsUndoActive { get; private set; }

      /// <summary>
      /// True if BlockInterface is running as writer in support lib
      /// </summary>
      public static bool SupportLibWriter { get; internal set; }

      public static bool IsCopyActive { get; private set; }

      public static bool UseRealPartBusinessLogic { get; private set; }

      public static bool SkipNewVersionElementsInsideTypeLibrary { get; private set; }

      public static bool IsShowAllInOutStructuresActive { get; private set; }

      public static IDisposable RequireTransaction()
      {
         // An open undo scope also suppresses this scope: the caller gets a do-nothing disposer
         // and IsTransactionActive keeps whatever value it already had.
         if (IsTransactionActive || IsUndoActive)
           return OnDispose.DoNothing();

         IsTransactionActive = true;
         // The reset runs only for the call that actually set the flag, so an inner
         // RequireTransaction cannot end the outer transaction early.
         return OnDispose.Invoke(() => { IsTransactionActive = false; });
      }

      public static IDisposable InsideBuild()
      {
         if (IsBuildActive)
           return OnDispose.DoNothing();

         IsBuildActive = true;
         return OnDispose.Invoke(() => { IsBuildActive = false; });
      }

      public static IDisposable InsideUndo()
      {
         if (IsUndoActive)
            return OnDispose.DoNothing();

         IsUndoActive = true;
         return OnDispose.Invoke(() => { IsUndoActive = false; });
      }

      public static IDisposable InsideCopy()
      {
         if (IsCopyActive)
            return OnDispose.DoNothing();

         IsCopyActive = true;
         return OnDispose.Invoke(() => { IsCopyActive = false; });
      }

      internal static IDisposable IgnoreCreateSysLibState()
      {
         if (s_IgnoreCreateSysLibState)
            return OnDispose.DoNothing();

         s_IgnoreCreateSysLibState = true;
         return OnDispose.Invoke(() => { s_IgnoreCreateSysLibState = false; });
      }

      public static IDisposable EnableRealPartBusinessLogic()
      {
         if (UseRealPartBusinessLogic)
            return OnDispose.DoNothing();

         UseRealPartBusinessLogic = true;
         return OnDispose.Invoke(() => { UseRealPartBusinessLogic = false; });
      }

      public static IDisposable EnableSkipNewVersionElementsInsideTypeLibrary()
      {
         if (SkipNewVersionElementsInsideTypeLibrary)
            return OnDispose.DoNothing();

         SkipNewVersionElementsInsideTypeLibrary = true;
         return OnDispose.Invoke(() => { SkipNewVersionElementsInsideTypeLibrary = false; });
      }

      public static IDisposable ShowAllInOutStructures()
      {
         if (IsShowAllInOutStructuresActive)
            return OnDispose.DoNothing();

         IsShowAllInOutStructuresActive = true;
         return OnDispose.Invoke(() => { IsShowAllInOutStructuresActive = false; });
      }

      public static bool NUnitTest
      {
         get { return UnitTestContext.IsRunning; }
      }

      /// <summary>
      /// Unlike the scope flags, this is assigned directly by internal code and keeps its value
      /// until it is reassigned.
      /// </summary>
      public static bool UsesStubbedLibrary { get; internal set; }
   }
}
