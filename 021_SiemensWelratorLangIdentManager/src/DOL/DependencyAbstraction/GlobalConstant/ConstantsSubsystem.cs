/*
 * Defines the constants subsystem boundary, which answers questions about global constants by
 * name, type or object. Create returns a proxy that builds the actual ImSplConstantSubsystem from
 * the required services on first use and forwards all five lookups to it. IMConstant wraps a
 * business-logic tag, exposes its name, comment, value and type, and computes validity flags from
 * the tag's attribute error states. When a make-cache context is attached, that validity check
 * runs through the context. IMConstantDatatype wraps the tag's data type to report its name,
 * length and type class.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplGlobalConstants;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Extensions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant
{
    [LogicalModule("ConstantsSubsystem", SubsystemKind.Encapsulating, typeof(IRequiredServices))]
    internal static class ConstantsSubsystem
    {
        internal static IIMConstantsSubsystem Create(Func<IRequiredServices> getRequiredServicesFunc)
        {
            return new IMConstantsSubsystem_Lazy(getRequiredServicesFunc);
        }

        internal static IIMConstant FromIBLTag(IBLTag blConstant)
        {
            // Only needed at those (not very few) places, where we get a ConstantTag
            // and do not call ByName to create a IMConstant
            return ImConstantFactory.GetImConstant(blConstant);
        }

        /// <summary>
        /// Services the lazy proxy needs; they are requested only when the first lookup runs.
        /// </summary>
        internal interface IRequiredServices
        {
            Tags.DOLExternal.ITagService SplTagService { get; }

            ITagService TagService { get; }

            IIdentManagerContextInternal Context { get; }
        }

        [BoundaryInterface(typeof(ConstantsSubsystem))]
        internal interface IIMConstantsSubsystem
        {
            IIMConstant ByName(string constantName);
            IIMConstant CreateSubstitute(string name);
            IIMConstant CreateConstant(string name, TypeClass type, string value);
            IIMConstant FromImTag(IImTag imTag);

            IIMConstant FromCoreObject(Automation.ObjectFrame.ICoreObject coreObject);
        }

        [BoundaryInterface(typeof(ConstantsSubsystem))]
        internal interface IIMConstant
        {
            string Name { get; }
            string Comment { get; }
            IIMConstantDatatype Type { get; }
            IImType TypeAndBitsize { get; }
            string Value { get; }
            IdentStates IsConstantValid();
            IExternalObject StorageObject { get; }
            object Tag { get; }
        }

        [BoundaryInterface(typeof(ConstantsSubsystem))]
        internal interface IIMConstantDatatype
        {
            string Name { get; }
            int BitSize { get; }
            TypeClass OperandType { get; }
        }

        /// <summary>
        /// Equality and hash code both come from the wrapped tag, so two wrappers around the same
        /// tag are equal and hash alike.
        /// </summary>
        private sealed class IMConstant : IIMConstant
        {
            /// <summary>
            /// Shared by all instances; stays null while performance counters are disabled.
            /// </summary>
            private static IdentManagerPerformanceCounter _IMPC_ConstantsValidation;

            /// <summary>
            /// A null tag throws. Type stays null when the tag has no data type; otherwise it also
            /// needs a non-null data-type name, or IMConstantDatatype throws.
            /// </summary>
            private IMConstant(IBLTag tag)
            {
                if (tag == null) throw new ArgumentNullException("tag");

                InternalTag = tag;
                Type = tag.DataType != null
                    ? new IMConstantDatatype(tag.DataType, tag.DataTypeName)
                    : null;
            }

            public IIMConstantDatatype Type { get; }

            public string Name => InternalTag.Name;

            public string Comment => InternalTag.Comment;

            /// <summary>
            /// Each access creates a new wrapper around the tag's core object.
            /// </summary>
            public IExternalObject StorageObject =>
                new ExternalObjectUsingObjectFrame(InternalTag.GetCoreObject());

            private IBLTag InternalTag { get; }

            /// <summary>
            /// The only way to construct an IMConstant; a null tag gives null instead of the
            /// constructor's exception.
            /// </summary>
            internal static IIMConstant FromBLTag_NullForNull(IBLTag tag)
            {
                return tag != null
                    ? new IMConstant(tag) 
                    : null;
            }

            public object Tag => InternalTag;

            /// <summary>
            /// Built anew on each access from the tag.
            /// </summary>
            public IImType TypeAndBitsize =>
                ImTypeFactory.CreateImTypeForTag(InternalTag, null);

            public string Value => InternalTag.Value;

            /// <summary>
            /// The counter is fetched only when the static enable flag is set; otherwise it returns
            /// null and the callers skip counting.
            /// </summary>
            private static IdentManagerPerformanceCounter IMPC_ConstantsValidation
            {
                get
                {
                    if (IdentManagerPerformanceCounter.s_EnableIMPerformanceCounter &&
                        _IMPC_ConstantsValidation == null)
                    {
                        _IMPC_ConstantsValidation =
                            IdentManagerPerformanceCounter.Get("GLOBAL");
                    }

                    return _IMPC_ConstantsValidation;
                }
            }

            /// <summary>
            /// Counts the call, then looks for a make-cache context on the target of the storage
            /// object. If one exists, the context's CheckTagIsValid receives the tag and a callback
            /// to IsConstantValidCore; otherwise the core check runs directly.
            /// </summary>
            public IdentStates IsConstantValid()
            {
                if (IMPC_ConstantsValidation != null)
                    IMPC_ConstantsValidation.Increment(
                        IdentManagerPerformanceCounter.Names.IsConstantValidCalled, 1);

                var tagHoldingMakeCacheContext = StorageObject.Get().GetTarget();

                var makeContext = tagHoldingMakeCacheContext != null
                    ? Siemens.Welrator.PlcLanguages.BlockLogic.CompileMakeContextInjection.RetrieveContext<Siemens.Welrator.PlcLanguages.BlockLogic.IMakeCacheContext>(tagHoldingMakeCacheContext)
                    : null;
                if (makeContext != null)
                {
                    return makeContext.CheckTagIsValid(InternalTag, true,
                        (t, b) => IsConstantValidCore());
                }
                return IsConstantValidCore();
            }

            public override int GetHashCode()
            {
                return (InternalTag == null) ? 0 : InternalTag.GetHashCode();
            }

            public override bool Equals(object o)
            {
                var other = o as IMConstant;
                if (other == null)
                    return false;
                return (InternalTag == null) ? false : InternalTag.Equals(other.InternalTag);
            }

            /// <summary>
            /// Builds a flag set from the tag's attribute states. For example, a valid data type, a
            /// Value state other than Valid or HTMLDecode, and a valid Name give exactly
            /// InvalidConstantValue.
            /// </summary>
            private IdentStates IsConstantValidCore()
            {
                if (IMPC_ConstantsValidation != null)
                    IMPC_ConstantsValidation.Increment(
                        IdentManagerPerformanceCounter.Names.ConstantValidationPerformed, 1);

                if (InternalTag == null)
                    return 0;

                var identState = IdentStates.None;
                // A missing data type and a data type whose attribute state is not Valid both set
                // the same flag.
                if (InternalTag.DataType == null)
                {
                    identState |= IdentStates.ConstantDataTypeInvalid;
                }
                else if ((Automation.Basics.DataBinding.ErrorState)InternalTag.GetAttributeState("DataType") != Automation.Basics.DataBinding.ErrorState.Valid)
                {
                    identState |= IdentStates.ConstantDataTypeInvalid;
                }

                switch ((Automation.Basics.DataBinding.ErrorState)InternalTag.GetAttributeState("Value"))
                {
                    case Automation.Basics.DataBinding.ErrorState.Valid:
                        // fall-through
                    case Automation.Basics.DataBinding.ErrorState.HTMLDecode:
                        // If the constant has been modified before and the newValue is identical to the value before, Name is empty but value is still valid!
                        break;
                    default:
                        identState |= IdentStates.InvalidConstantValue;
                        break;
                }

                // Any Name state other than Valid marks the name invalid.
                var nameErrorState = (Automation.Basics.DataBinding.ErrorState)InternalTag.GetAttributeState("Name");
                if (nameErrorState != Automation.Basics.DataBinding.ErrorState.Valid)
                {
                    identState |= IdentStates.InvalidConstantName;
                }

                return identState;
            }
        }

        private sealed class IMConstantDatatype : IIMConstantDatatype
        {
            private readonly IBLDataType m_DataType;

            public IMConstantDatatype(IBLDataType dataType, string tagDatatypeName)
            {
                if (dataType == null) throw new ArgumentNullException("dataType");
                if (tagDatatypeName == null) throw new ArgumentNullException("tagDatatypeName");

                m_DataType = dataType;
                Name = tagDatatypeName;
            }

            public string Name { get; }

            /// <summary>
            /// BitSize is the data type's Length.
            /// </summary>
            public int BitSize => m_DataType.Length;

            /// <summary>
            /// The data type's numeric Id is cast directly to TypeClass.
            /// </summary>
            public TypeClass OperandType => (TypeClass)m_DataType.Id;
        }

        // Lazy because the constructors of various subsystems depend on this subsystem
        private sealed class IMConstantsSubsystem_Lazy : IIMConstantsSubsystem
        {
            /// <summary>
            /// Invoked on first use; if it or the subsystem constructor throws, m_Implementation
            /// stays null and the next call retries.
            /// </summary>
            private readonly Func<IRequiredServices> m_GetRequiredServicesFunc;
            private IIMConstantsSubsystem m_Implementation;

            /// <summary>
            /// The first access builds the implementation and caches it; every later access returns
            /// the cached instance.
            /// </summary>
            private IIMConstantsSubsystem Implementation
            {
                get
                {
                    if (m_Implementation != null) return m_Implementation;

                    var requiredServices = m_GetRequiredServicesFunc();
                    m_Implementation = new ImSplConstantSubsystem(requiredServices);

                    return m_Implementation;
                }
            }

            public IMConstantsSubsystem_Lazy(Func<IRequiredServices> getRequiredServicesFunc)
            {
                // Only the factory delegate is checked here; the services it returns are not
                // checked in this class.
                if (getRequiredServicesFunc == null) throw new ArgumentNullException("getRequiredServicesFunc");
                m_GetRequiredServicesFunc = getRequiredServicesFunc;
            }

            /// <summary>
            /// This method and the four that follow forward to the lazily built implementation
            /// without changing arguments or results.
            /// </summary>
            public IIMConstant ByName(string constantName)
            {
                return Implementation.ByName(constantName);
            }

            public IIMConstant CreateSubstitute(string name)
            {
                return Implementation.CreateSubstitute(name);
            }

            public IIMConstant CreateConstant(string name, TypeClass type, string value)
            {
                return Implementation.CreateConstant(name, type, value);
            }

            public IIMConstant FromImTag(IImTag imTag)
            {
                return Implementation.FromImTag(imTag);
            }

            public IIMConstant FromCoreObject(Automation.ObjectFrame.ICoreObject coreObject)
            {
                return Implementation.FromCoreObject(coreObject);
            }
        }
    }
}
