/*
 * Bundles fourteen collaborators that are handed over together as one IDependencyToEOM: services,
 * settings, gate lookups and the owning net. The constructor checks every argument except szenario
 * and targetType for null, then stores each one in a property that has a private setter. Nothing
 * here calls any of the collaborators. Callers read the properties and use them directly. The
 * stored values can't be replaced after construction, but the objects they point to keep their own
 * mutable state.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ShadowST;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ShadowST2;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Dep
{
    class DependencyToEOM : IDependencyToEOM
    {
        /// <summary>
        /// All checks run before any assignment, so a null argument throws ArgumentNullException
        /// before any property is set. If several arguments are null, the first one in parameter
        /// order is the one named. The names are written as string literals, so renaming a
        /// parameter does not update the message.
        /// </summary>
        public DependencyToEOM(
            IErrorFeedback errorFeedback, IIdentManager identManager
            , ICompileUnit compileUnit, IOperandTypeStringConverter operandTypeStringConverter
            , SerializationSzenario szenario
            , IFLDGateLib gateLib
            , IFactoryForIdentDataEOM identDataFactory
            , Func<String, Boolean> isDisabledENOSupportedByGateAndTarget
            , Func<String, Boolean> gateHasEnEnoConnections
            , Func<String, IFLDGate> getGateFromEOMName
            , Func<IGateSupportsAutomode> getGateSupportsAutomodeCache
            , IFLDEOMNet parent
            , TargetType targetType
            , IIdentInfo identInfo
            )
        {
            if (errorFeedback == null)
                throw new ArgumentNullException("errorFeedback");
            if (identManager == null)
                throw new ArgumentNullException("identManager");
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");
            if (operandTypeStringConverter == null)
                throw new ArgumentNullException("operandTypeStringConverter");
            if (gateLib == null)
                throw new ArgumentNullException("gateLib");
            if (identDataFactory == null)
                throw new ArgumentNullException("identDataFactory");
            if (isDisabledENOSupportedByGateAndTarget == null)
                throw new ArgumentNullException("isDisabledENOSupportedByGateAndTarget");
            if (gateHasEnEnoConnections == null)
                throw new ArgumentNullException("gateHasEnEnoConnections");
            if (getGateFromEOMName == null)
                throw new ArgumentNullException("getGateFromEOMName");
            if (getGateSupportsAutomodeCache == null)
                throw new ArgumentNullException("getGateSupportsAutomodeCache");
            if (parent == null)
                throw new ArgumentNullException("parent");
            if (identInfo == null)
                throw new ArgumentNullException("identInfo");
            this.ErrorFeedback = errorFeedback;
            this.IdentManager = identManager;
            this.CompileUnit = compileUnit;
            this.OperandTypeStringConverter = operandTypeStringConverter;
            // szenario and targetType are stored as given, without a null check.
            this.Szenario = szenario;
            this.GateLib = gateLib;
            this.IdentDataFactory = identDataFactory;
            // The four delegates are stored but not invoked here. Each call through a property
            // runs the caller's function at that moment, so the answer reflects the caller's state
            // at call time, not at construction.
            this.IsDisabledENOSupportedByGateAndTarget = isDisabledENOSupportedByGateAndTarget;
            this.GateHasEnEnoConnections = gateHasEnEnoConnections;
            this.GetGateFromEOMName = getGateFromEOMName;
            // This is kept as a Func that returns the object, not as the object itself. Each
            // access evaluates the delegate, so the caller decides whether the same instance comes
            // back every time.
            this.GetGateSupportsAutomodeCache = getGateSupportsAutomodeCache;
            this.Parent = parent;
            this.TargetType = targetType;
            this.IdentInfo = identInfo;
        }
        /// <summary>
        /// Each property is assigned once in the constructor and can't be set from outside. Apart
        /// from Szenario and TargetType, every property is non-null after construction.
        /// </summary>
        public IErrorFeedback ErrorFeedback {get; private set;}	
        public IIdentManager IdentManager {get; private set;}	
        public ICompileUnit CompileUnit {get; private set;}	
        public IOperandTypeStringConverter OperandTypeStringConverter {get; private set;}	
        public SerializationSzenario Szenario {get; private set;}	
        public IFLDGateLib GateLib {get; private set;}	
        public IFactoryForIdentDataEOM IdentDataFactory {get; private set;}	
        public Func<String,Boolean> IsDisabledENOSupportedByGateAndTarget {get; private set;}	
        public Func<String,Boolean> GateHasEnEnoConnections {get; private set;}	
        public Func<String,IFLDGate> GetGateFromEOMName {get; private set;}	
        public Func<IGateSupportsAutomode> GetGateSupportsAutomodeCache {get; private set;}	
        /// <summary>
        /// Parent is always non-null, so code that holds this object can reach the owning net
        /// without checking for null.
        /// </summary>
        public IFLDEOMNet Parent {get; private set;}	
        public TargetType TargetType {get; private set;}	
        public IIdentInfo IdentInfo {get; private set;}	
    }
}
