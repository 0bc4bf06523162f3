using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Dep
{
   /// <summary>
   /// See <c>DependencyBase</c> for an generell description of a dependency in EOM.
   /// This dependency is used for the serialization process in writing (reading), to fancilitate the serialization process.
   /// </summary>
   internal class DependencyFromEOM : IDependencyFromEOM
   {
      #region public

      #region Construction

      /// <summary>
      /// Constructor. 
      /// </summary>
      public DependencyFromEOM(IErrorFeedback errorFeedback,
         IFLDEOMNet parent,
         IIdentManager identManager,
         ICompileUnit compileUnit,
         int compileUnitRefId,
         IFLDGateLib gateLib,
         Func<IGateSupportsAutomode> getGateSupportsAutomodeCache,
         SerializationSzenario szenario,
         IFactoryForIdentsEOM identFactory,
         IFactoryForIdentDataEOM identDataFactory,
         Func<string, IFLDGate> getGateFromEOMName,
         Func<string, bool> opennessGateHasEnEnoConnections,
         TargetType targetType,
         OperandStringToOperandSoftwareTypeEOM operandTypeConverter,
         IMappedUIdLogger mappedUIdLogger,
         RepairUIdsAlgoKind kind,
         bool isFailsafeBlock,
         IIdentInfo identInfo
         )
      {
         // Every dependency except compileUnitRefId, szenario, targetType, kind and
         // isFailsafeBlock is required; those are value types and get no null check.
         if (errorFeedback == null) throw new ArgumentNullException("errorFeedback");
         if (parent == null) throw new ArgumentNullException("parent");
         if (identManager == null) throw new ArgumentNullException("identManager");
         if (compileUnit == null) throw new ArgumentNullException("compileUnit");
         if (gateLib == null) throw new ArgumentNullException("gateLib");
         if (getGateSupportsAutomodeCache == null) throw new ArgumentNullException("getGateSupportsAutomodeCache");
         if (identFactory == null) throw new ArgumentNullException("identFactory");
         if (identDataFactory == null) throw new ArgumentNullException("identDataFactory");
         if (getGateFromEOMName == null) throw new ArgumentNullException("getGateFromEOMName");
         if (opennessGateHasEnEnoConnections == null) throw new ArgumentNullException("opennessGateHasEnEnoConnections");
         if (operandTypeConverter == null) throw new ArgumentNullException("operandTypeConverter");
         if (mappedUIdLogger == null) throw new ArgumentNullException("mappedUIdLogger");
         if (identInfo == null) throw new ArgumentNullException("identInfo");

         // All properties have private setters and are only set here, so a dependency does not
         // change after construction.
         this.ErrorFeedback = errorFeedback;
         this.Parent = parent;
         this.IdentManager = identManager;
         this.CompileUnit = compileUnit;
         this.CompileUnitRefId = compileUnitRefId;
         this.GateLib = gateLib;
         this.GetGateSupportsAutomodeCache = getGateSupportsAutomodeCache;
         this.Szenario = szenario;
         this.IdentFactory = identFactory;
         this.IdentDataFactory = identDataFactory;
         this.GetGateFromEOMName = getGateFromEOMName;
         this.OpennessGateHasEnEnoConnections = opennessGateHasEnEnoConnections;
         this.TargetType = targetType;
         this.OperandTypeConverter = operandTypeConverter;
         // The same logger instance is shared by every element that receives this dependency.
         this.MappedUIdLogger = mappedUIdLogger;
         this.Kind = kind;
         this.IsFailsafeBlock = isFailsafeBlock;
         this.IdentInfo = identInfo;
      }

      #endregion Construction

      #region Interface

      /// <summary>
      /// Error feedback.
      /// </summary>
      public IErrorFeedback ErrorFeedback
      {
         get;
         private set;
      }

      /// <summary>
      /// Parent FLD EOM net.
      /// </summary>
      public IFLDEOMNet Parent
      {
         get;
         private set;
      }

      /// <summary>
      /// The current ident manager.
      /// </summary>
      public IIdentManager IdentManager
      {
         get;
         private set;
      }

      /// <summary>
      /// The compile unit of the net.
      /// </summary>
      public ICompileUnit CompileUnit
      {
         get;
         private set;
      }

      /// <summary>
      /// The corresponding RefId.
      /// </summary>
      public int CompileUnitRefId
      {
         get;
         private set;
      }

      /// <summary>
      /// The corresponding gate lib.
      /// </summary>
      public IFLDGateLib GateLib
      {
         get;
         private set;
      }

      /// <summary>
      /// The cached FLD net automode result.
      /// </summary>
      public Func<IGateSupportsAutomode> GetGateSupportsAutomodeCache
      {
         get;
         private set;
      }

      /// <summary>
      /// The current szenario for serialization.
      /// </summary>
      public SerializationSzenario Szenario
      {
         get;
         private set;
      }

      /// <summary>
      /// Function to get the gate by an EOM name.
      /// </summary>
      public Func<string, IFLDGate> GetGateFromEOMName
      {
         get;
         private set;
      }

      /// <summary>
      /// The function which needs to know, whether the gate from EOM has en/eno connected.
      /// </summary>
      public Func<string, bool> OpennessGateHasEnEnoConnections
      {
         get;
         private set;
      }

      /// <summary>
      /// The target type.
      /// </summary>
      public TargetType TargetType
      {
         get;
         private set;
      }

      /// <summary>
      /// The factore for new <c>IIdentEOM</c> objects.
      /// </summary>
      public IFactoryForIdentsEOM IdentFactory
      {
         get;
         private set;
      }

      /// <summary>
      /// The factore for new <c>IIdentDataEOM</c> objects.
      /// </summary>
      public IFactoryForIdentDataEOM IdentDataFactory
      {
         get;
         private set;
      }

      /// <summary>
      /// The converter from a string to a <c>OperandSoftwareTypeEOM</c>\.
      /// </summary>
      public OperandStringToOperandSoftwareTypeEOM OperandTypeConverter
      {
         get;
         private set;
      }

      /// <summary>
      /// The UId mapping logger.
      /// </summary>
      public IMappedUIdLogger MappedUIdLogger
      {
         get;
         private set;
      }

      /// <summary>
      /// The kind which is used for fixing oconnections and g-source.
      /// </summary>
      public RepairUIdsAlgoKind Kind
      {
         get;
         private set;
      }

      /// <summary>
      /// True if the block is a fail safe block.
      /// </summary>
      public bool IsFailsafeBlock
      {
         get;
         private set;
      }

      /// <summary>
      /// The ident info, needed to get the access kind of an operand.
      /// </summary>
      public IIdentInfo IdentInfo
      {
         get;
         private set;
      }

      #endregion Interface

      #endregion public
   }
}
