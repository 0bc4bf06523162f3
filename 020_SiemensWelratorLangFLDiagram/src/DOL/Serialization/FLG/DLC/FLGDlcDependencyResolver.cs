using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;



namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.DLC
{
   /// <summary>
   /// Resolves the dependencies in the dependency container and exposes corresponding providers
   /// </summary>
   /// <since version="V18">Private</since>
   internal class FLGDlcDependencyResolver
   {
      /// <summary>
      /// DependencyContainer that holds the objects
      /// </summary>
      private readonly NameObjectCollection m_DependencyContainer;

      /// <summary>
      /// Holds the <see cref="CompileUnitProvider"/>
      /// </summary>
      private ICompileUnit m_CompileUnit;

      /// <summary>
      /// Holds the <see cref="IdentManagerProvider"/>
      /// </summary>
      private IIdentManager m_IdentManager;

      /// <summary>
      /// Holds the <see cref="ParentBlockProvider"/>
      /// </summary>
      private IBlock m_ParentBlock;

      /// <summary>
      /// Holds the <see cref="WorkingContextProvider"/>
      /// </summary>
      private IWorkingContext m_WorkingContext;

      /// <summary>
      /// Holds the <see cref="OperandTypeStringConverterProvider"/>
      /// </summary>
      private IOperandTypeStringConverter m_OperandTypeStringConverter;

      /// <summary>
      /// Holds the <see cref="UseLegacySupport"/>
      /// </summary>
      private bool? m_UseLegacySupport = null;

      /// <summary>
      /// Constructor of <see cref="FLGDlcDependencyResolver"/>
      /// </summary>
      /// <param name="dependencyContainer"><see cref="NameObjectCollection"/> that holds the objects</param>
      /// <since version="V18">Private</since>
      public FLGDlcDependencyResolver(NameObjectCollection dependencyContainer)
      {
         // A null container is accepted; every provider then falls back to deriving its value
         // lazily, or returns null or false.
         m_DependencyContainer = dependencyContainer;
         // Entries are read once here, so objects added to the container after construction are
         // never seen.
         GetObjectsFromDependencyContainer();
      }

      /// <summary>
      /// Gets the objects from <see cref="m_DependencyContainer"/>, get <see cref="m_IdentManager"/>, <see cref="m_ParentBlock"/>, <see cref="m_WorkingContext"/>, <see cref="m_UseLegacySupport"/>.
      /// </summary>
      /// <since version="V18">Private</since>
      private void GetObjectsFromDependencyContainer()
      {
         if (m_DependencyContainer != null)
         {
            // A missing key yields null and leaves the provider to derive the value later, but an
            // entry of the wrong type makes the cast throw.
            m_CompileUnit = (ICompileUnit)m_DependencyContainer["ICompileUnit"];
            m_IdentManager = (IIdentManager)m_DependencyContainer["IIdentManager"];
            m_ParentBlock = (IBlock)m_DependencyContainer["IBlock"];
            m_WorkingContext = (IWorkingContext)m_DependencyContainer["IWorkingContext"];
            // The entry may be absent, so it is read as a nullable bool; UseLegacySupport maps
            // null to false.
            m_UseLegacySupport = (bool?)m_DependencyContainer["UseLegacySupport"];

            IOperandTypeStringConverter operandTypeStringConverter = null;
            var converter = (IFLGOperandTypeStringConverter)m_DependencyContainer["IFLGOperandTypeStringConverter"];
            // Unwrapping an existing adapter hands back the original converter instead of stacking
            // a second adapter around it.
            if (converter is FLGOperandTypeStringConverterAdapter converterAdapter)
            {
               operandTypeStringConverter = converterAdapter.Converter;
            }
            else if (converter != null)
            {
               // The wrapped converter only supports the string and TypeClass conversions; the
               // GetSplType overloads and GetOperandSoftwareType(TypeClass) throw
               // NotSupportedException.
               operandTypeStringConverter = new OperandTypeStringConverterAdapter(converter);
            }

            m_OperandTypeStringConverter = operandTypeStringConverter;
         }
      }

      /// <summary>
      /// Provider for the <see cref="ICompileUnit"/>
      /// </summary>
      /// <returns>The <see cref="ICompileUnit"/> or null</returns>
      /// <since version="V18">Private</since>
      public ICompileUnit CompileUnitProvider()
      {
            return m_CompileUnit;
      }

      /// <summary>
      /// Provider for the <see cref="IIdentManager"/>
      /// </summary>
      /// <returns>The <see cref="IIdentManager"/> or null</returns>
      /// <since version="V18">Private</since>
      public IIdentManager IdentManagerProvider()
      {
         if (m_IdentManager == null)
         {
            // This depends on ParentBlockProvider, so with no compile unit and no block entry the
            // ident manager stays null and is looked up again on every call.
            m_IdentManager = (IIdentManager)((IIECPLObject)ParentBlockProvider())?.IdentManager;
         }

         return m_IdentManager;
      }

      /// <summary>
      /// Provider for the <see cref="IBlock"/>
      /// </summary>
      /// <returns>The <see cref="IBlock"/> or null</returns>
      /// <since version="V18">Private</since>
      public IBlock ParentBlockProvider()
      {
         if (m_ParentBlock == null)
         {
            // The parent of the compile unit is used only when the container had no block entry.
            m_ParentBlock = CompileUnitProvider()?.Parent;
         }

         return m_ParentBlock;
      }

      /// <summary>
      /// Provider for the <see cref="IWorkingContext"/>
      /// </summary>
      /// <returns>The <see cref="IWorkingContext"/> or null</returns>
      /// <since version="V18">Private</since>
      public IWorkingContext WorkingContextProvider()
      {
         if (m_WorkingContext == null)
         {
            // The cast to IIECPLObject throws if the block does not implement it; a null block
            // short-circuits to null instead.
            m_WorkingContext = ((IIECPLObject)ParentBlockProvider())?.DlcLocater().WorkingContext;
         }

         return m_WorkingContext;
      }

      /// <summary>
      /// Provider for the <see cref="IOperandTypeStringConverter"/>
      /// </summary>
      /// <returns>The <see cref="IOperandTypeStringConverter"/> or <c>null</c></returns>
      /// <since version="V18">Private</since>
      public IOperandTypeStringConverter OperandTypeStringConverterProvider()
      {
         if (m_OperandTypeStringConverter == null)
         {
            // Both a PLC and a working context are needed; if either is missing the result is null
            // and creation is attempted again on the next call.
            var plc = ((ITargetInfoProvider)ParentBlockProvider())?.PLC;
            var workingContext = WorkingContextProvider();

            if (plc != null && workingContext != null)
            {
               // A converter created here is cached, so later calls reuse it even if the block or
               // context changes.
               m_OperandTypeStringConverter = workingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateOperandTypeStringConverter(plc);
            }
         }

         return m_OperandTypeStringConverter;
      }

      /// <summary>
      /// Provider for the <see cref="UseLegacySupport"/>
      /// </summary>
      /// <returns><c>true</c> if legacy support is to be used for serialization and deserialization of FLD networks</returns>
      /// <since version="V18">Private</since>
      public bool UseLegacySupport()
      {
         // An absent or null entry means no legacy support.
         return m_UseLegacySupport.GetValueOrDefault();
      }
   }
}
