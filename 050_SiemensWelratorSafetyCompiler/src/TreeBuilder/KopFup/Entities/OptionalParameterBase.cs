/*
 * Holds one typed optional-parameter value together with where it is used: the runtime group, the
 * parent block, the network id and the call node. The constructor rejects a null value, runtime
 * group, parent block or call node, and stores the parameter type and network id as given.
 * GetParameterValue checks the requested type against the types OptionalParameterValueTypeMap
 * allows for ParameterType and then casts the stored value. Ident access goes through HasIdent and
 * GetIdent, and derived classes can change it by overriding OnGetIdent. DisplayValueStatic and
 * IsConstant stay null and false until a derived class calls InitializeStaticValues.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal abstract class OptionalParameterBase<T> : IOptionalParameter
    {
        #region Fields

        protected readonly T m_TypedOptionalParameterValue;

        #endregion

        #region Construction

        protected OptionalParameterBase(IFRuntimegroup usedInFRuntimegroup, OptionalParameterType parameterType,
            T parameterValue, IOfflineBlockBase parentBlock, int networkIdOfUsage, IFNode callNode)
        {
            // When T is a value type this check never fires; it only rejects null for reference
            // types.
            if (parameterValue == null)
            {
                throw new ArgumentNullException("parameterValue");
            }

            UsedInRuntimegroup = usedInFRuntimegroup ?? throw new ArgumentNullException("usedInFRuntimegroup");

            ParameterType = parameterType;
            NetworkIdOfUsage = networkIdOfUsage;

            m_TypedOptionalParameterValue = parameterValue;
            ParentBlock = parentBlock ?? throw new ArgumentNullException("parentBlock");
            CallNode = callNode ?? throw new ArgumentNullException("callNode");
        }

        #endregion

        #region Public Members

        public OptionalParameterType ParameterType { get; private set; }
        public int NetworkIdOfUsage { get; private set; }
        public IFRuntimegroup UsedInRuntimegroup { get; private set; }
        public abstract string DisplayValue { get; }
        public string DisplayValueStatic { get; private set; }
        public bool IsConstant { get; private set; }
        public IFNode CallNode { get; }
        public IOfflineBlockBase ParentBlock { get; }

        public int IdentRefId
        {
            // Returns -1 without an ident; otherwise GetIdent<IIdentWrapper> is used, which always
            // passes CheckValueType because IIdentWrapper is exempt there.
            get { return HasIdent ? this.GetIdent<IIdentWrapper>().RefId : -1; }
        }

        public TValue GetParameterValue<TValue>()
        {
            CheckValueType(typeof(TValue));
            // The cast through object lets the generic T convert to TValue; if the stored value is
            // not really a TValue, this throws InvalidCastException even though the type map
            // allowed the request.
            return (TValue)(object)m_TypedOptionalParameterValue;
        }

        public bool ParameterValueIsOfType<TValue>()
        {
            // Tests the runtime type of the stored value only and does not consult the type map,
            // so it can return true for a type GetParameterValue would reject.
            return m_TypedOptionalParameterValue is TValue;
        }

        public virtual bool HasIdent
        {
            // The base rule is that the value itself implements IIdentWrapper; derived classes may
            // override this.
            get { return m_TypedOptionalParameterValue is IIdentWrapper; }
        }

        public TIdent GetIdent<TIdent>() where TIdent : IIdentWrapper
        {
            if (!HasIdent)
            {
                throw new InvalidOperationException("This OptionalParameter has no ident.");
            }

            // The default OnGetIdent goes through GetParameterValue, so TIdent must also pass
            // CheckValueType.
            return OnGetIdent<TIdent>();
        }

        #endregion

        #region Protected Members

        protected void InitializeStaticValues(string displayStringValue, bool isConstant)
        {
            DisplayValueStatic = displayStringValue;
            IsConstant = isConstant;
        }

        protected virtual TIdent OnGetIdent<TIdent>() where TIdent : IIdentWrapper
        {
            return GetParameterValue<TIdent>();
        }

        #endregion

        #region Private Members

        private void CheckValueType(Type type)
        {
            // The match uses exact type equality, so an interface or base type of an allowed type
            // is rejected unless it is listed itself or is IIdentWrapper.
            if (OptionalParameterValueTypeMap.GetPossibleTypesFor(ParameterType).All(t => t != type) &&
                type != typeof(IIdentWrapper))
            {
                throw new InvalidOperationException(string.Format(
                                                        "ParameterType {0} is not of expected type {1}",
                                                        ParameterType, type.Name));
            }
        }

        #endregion
    }
}
