/*
 * Finds the optional parameters wired into one call node of a safety program and wraps each one in
 * an OptionalParameter object. That object carries the runtime group, the calling block, the
 * network display number and the call node. Detect walks every OptionalParameterType, asks
 * OptionalParameterValueTypeMap which value kinds that type may take, and hands each kind to a
 * detector method. Those methods find the called block's interface member for the type, turn it
 * into a pin index on the call node, and read the pin's ident. For long values on an unwired pin,
 * they read the member's own value instead. Results collect in one list that is built on the first
 * Detect call and returned unchanged afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class OptionalParameterDetector : IOptionalParameterDetector
    {
        /// <summary>
        /// A list is materialized so that every Detect pass walks the enum values in the same
        /// declaration order; a value with two names is walked once.
        /// </summary>
        private readonly IEnumerable<OptionalParameterType> m_AllOptionalParameterTypes =
            Enum.GetValues(typeof(OptionalParameterType)).Cast<OptionalParameterType>().Distinct().ToList();

        /// <summary>
        /// The call node being analysed; every detector reads its connections, its called code
        /// block, its network and its parent block.
        /// </summary>
        private readonly IFNode m_FNode;
        /// <summary>
        /// Library block names for which SimpleAccess values are looked for; the lookup uses the
        /// default ordinal, case-sensitive string comparison.
        /// </summary>
        private static readonly HashSet<string> s_BlockNamesWithOptionalParameter = new HashSet<string> { "F_ACK_OP", "F_RCVDP", "F_SENDDP" };

        /// <summary>
        /// Null until the first Detect call; after that it holds the results and acts as the cache
        /// for later calls.
        /// </summary>
        private IList<IOptionalParameter> m_OptionalParameters;

        public OptionalParameterDetector(IFNode fNodeBase)
        {
            if (fNodeBase == null)
            {
                throw new ArgumentNullException(nameof(fNodeBase));
            }

            // Only call nodes are accepted, because every detector reads
            // Connections.Callable.CalledCodeBlock of this node.
            if (!fNodeBase.IsCall)
            {
                throw new ArgumentException(nameof(fNodeBase.IsCall));
            }
            m_FNode = fNodeBase;
        }

        public IEnumerable<IOptionalParameter> Detect()
        {
            // The list is built once. Later calls return the same instance without scanning again,
            // so changes to the node after the first call do not show up.
            if (null == m_OptionalParameters)
            {
                m_OptionalParameters = new List<IOptionalParameter>();
                foreach (var optionalParameterType in m_AllOptionalParameterTypes)
                {
                    DetectOptionalParameterFor(optionalParameterType);
                }
            }
            return m_OptionalParameters;
        }

        private void DetectOptionalParameterFor(OptionalParameterType optionalParameterType)
        {
            // A type can admit several value kinds, and each is tried in map order, so one type
            // can produce more than one entry.
            foreach (var optionalParameterValueType in OptionalParameterValueTypeMap.OptionalParameterValueTypeFor(optionalParameterType))
            {
                switch (optionalParameterValueType)
                {
                    case OptionalParameterValueType.LongConstant:
                        DetectOptionalParametersForLong(optionalParameterType);
                        break;
                    case OptionalParameterValueType.SimpleAccess:
                        DetectOptionalParametersForSimpleAccess(optionalParameterType);
                        break;
                    case OptionalParameterValueType.InterfaceAccess:
                        DetectOptionalParametersForInterfaceAccess(optionalParameterType);
                        break;
                    case OptionalParameterValueType.GlobalAccess:
                        // For SEL, by-reference UDT connections are scanned first, and the
                        // ordinary global-access check runs only when none of them qualifies. For
                        // every other type, the UDT method returns false at once and the ordinary
                        // check always runs.
                        if(!DetectOptionalParametersForGlobalAccessCallByRefUdt(optionalParameterType))
                            DetectOptionalParametersForGlobalAccess(optionalParameterType);
                        break;
                }
            }
        }

        private bool DetectOptionalParametersForGlobalAccessCallByRefUdt(OptionalParameterType optionalParameterType)
        {
            var globalAccessFound = false;
            if (optionalParameterType == OptionalParameterType.SEL)
            {
                // One entry is added for each qualifying connection, so a call with two fail-safe
                // UDT pins of global or local access produces two SEL entries.
                foreach (var connectedNode in GetNodesForCallByRefUdt(m_FNode,m_FNode.Connections.Callable.CalledCodeBlock))
                {
                    if (connectedNode.Ident.IsAnyKindContaining(IdentKind.GlobalAccess,IdentKind.LocalAccess))
                    {
                        m_OptionalParameters.Add(new OptionalParameterGlobalAccess(m_FNode.FNet.Runtimegroup, optionalParameterType, connectedNode.Ident,
                            m_FNode.ParentBlock.FBlock, connectedNode.FNet.NetworkDisplayNumber, m_FNode));
                        globalAccessFound = true;
                    }
                }
            }

            return globalAccessFound;
        }

        private IEnumerable<IFNode> GetNodesForCallByRefUdt(IFNode callNode,IFBlock calledBlock)
        {
            // When the called block is an FB, only the in-outs are considered. Otherwise inputs,
            // in-outs and outputs are all scanned.
            var connectedDataBlocks = calledBlock.BlockType == BlockClass.FB ? callNode.Connections.InOuts.ToList() : callNode.Connections.InputsAndInOuts.Concat(callNode.Connections.Outputs).ToList();

            // Keeps only connections that carry an ident that is both fail-safe and has a UDT.
            return connectedDataBlocks.Where(t => t.HasIdent && t.Ident.IsFailSafe && t.Ident.HasUdt);
        }

        private void DetectOptionalParametersForSimpleAccess(OptionalParameterType optionalParameterType)
        {
            // Unlike the global and interface cases, simple access is looked for only on library
            // blocks whose name is in s_BlockNamesWithOptionalParameter.
            if (m_FNode.Connections.Callable.CalledCodeBlock.FBlockExtension.Origin == BlockOrigin.Library
                && s_BlockNamesWithOptionalParameter.Contains(m_FNode.Connections.Callable.CalledCodeBlock.BlockName)
                && TryGetOptionalParameterForLibraryBlocks<ISimpleAccessWrapper, ISimpleAccessWrapper>(
                   m_FNode.Connections.Callable.CalledCodeBlock,
                       optionalParameterType,
                       IdentKind.SimpleAccess,
                       GetSimpleAccessValue,
                       out Siemens.Welrator.Safety.Interface.Common.Idents.ISimpleAccessWrapper value,
                       out _))
            {
                m_OptionalParameters.Add(
                    new OptionalParameterSimpleAccess(m_FNode.FNet.Runtimegroup, optionalParameterType, value, m_FNode.ParentBlock.FBlock
                        , m_FNode.FNet.NetworkDisplayNumber, m_FNode));
            }
        }

        private void DetectOptionalParametersForGlobalAccess(OptionalParameterType optionalParameterType)
        {
            if (m_FNode.Connections.Callable.CalledCodeBlock.FBlockExtension.Origin == BlockOrigin.Library
                && TryGetOptionalParameterForLibraryBlocks<IGlobalAccessWrapper, IGlobalAccessWrapper>(
                    m_FNode.Connections.Callable.CalledCodeBlock,
                    optionalParameterType,
                    IdentKind.GlobalAccess,
                    t => (Siemens.Welrator.Safety.IGlobalAccessWrapper)t.Ident,
                    out Siemens.Welrator.Safety.IGlobalAccessWrapper value, out _))
            {
                m_OptionalParameters.Add(
                    new OptionalParameterGlobalAccess(m_FNode.FNet.Runtimegroup, optionalParameterType, value, m_FNode.ParentBlock.FBlock
                        , m_FNode.FNet.NetworkDisplayNumber, m_FNode));
            }
        }

        private void DetectOptionalParametersForInterfaceAccess(OptionalParameterType optionalParameterType)
        {
            if (m_FNode.Connections.Callable.CalledCodeBlock.FBlockExtension.Origin == BlockOrigin.Library
                && this.TryGetOptionalParameterForLibraryBlocks<IInterfaceAccessWrapper, IInterfaceAccessWrapper>(
                    m_FNode.Connections.Callable.CalledCodeBlock,
                    optionalParameterType,
                    IdentKind.InterfaceAccess,
                    t => (Siemens.Welrator.Safety.Interface.Common.Idents.IInterfaceAccessWrapper)t.Ident,
                    out Siemens.Welrator.Safety.Interface.Common.Idents.IInterfaceAccessWrapper value, out _))
            {
                m_OptionalParameters.Add(
                    new OptionalParameterGlobalAccess(m_FNode.FNet.Runtimegroup, optionalParameterType, value, m_FNode.ParentBlock.FBlock
                        , m_FNode.FNet.NetworkDisplayNumber, m_FNode));
            }
        }

        private void DetectOptionalParametersForLong(OptionalParameterType optionalParameterType)
        {
            // There is no origin check here because the shared helper rejects non-library blocks
            // itself. If the pin is unwired, ident stays null and the value comes from the
            // interface member.
            if (TryGetOptionalParameterForLibraryBlocks(
                    m_FNode.Connections.Callable.CalledCodeBlock,
                    optionalParameterType,
                    IdentKind.Constant,
                    GetConstantValue,
                    out long value,
                    out Siemens.Welrator.Safety.Interface.Common.Idents.IConstantWrapper ident))
            {
                m_OptionalParameters.Add(new OptionalParameterLong(m_FNode.FNet.Runtimegroup, optionalParameterType, value, ident,
                    m_FNode.ParentBlock.FBlock, m_FNode.FNet.NetworkDisplayNumber, m_FNode));

            }
        }

        /// <summary>
        /// Maps the interface member for the type to a call pin. Returns false when the block is
        /// not from a library, lacks the member, or has a pin ident that is not of identKind. A
        /// wired pin gives its ident cast to TIdent and the value from valueFunction. An unwired
        /// pin succeeds only for long, reading the member's value from the block interface and
        /// leaving ident null.
        /// </summary>
        private bool TryGetOptionalParameterForLibraryBlocks<T, TIdent>(
            IFCodeBlock calledBlock,
            OptionalParameterType optionalParameterType,
            IdentKind identKind,
            Func<IFNode, T> valueFunction,
            out T value,
            out TIdent ident)
            where TIdent : class, Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper
        {
            ident = default;
            value = default;

            var extension = calledBlock.FBlockExtension;

            var memberName = OptionalParameterValueTypeMap.GetMemberNameOf(optionalParameterType);

            if (extension.Origin != BlockOrigin.Library || !extension.FBlock.BlockInterface.HasVariable(memberName))
            {
                return false;
            }

            var index = GetIndexForMemberName(m_FNode, calledBlock, memberName);

            // The index counts the enable pin, then inputs, then in-outs, the same order
            // GetIndexForMemberName uses.
            var pinNode = m_FNode.Connections.InputsAndInOuts.ToArray()[index];

            if (pinNode.HasIdent)
            {
                if (!pinNode.Ident.IsAnyKindContaining(identKind))
                {
                    return false;
                }

                ident = (TIdent)pinNode.Ident;
                value = valueFunction(pinNode);
                return true;

            }
            else
            {
                // When the pin has no connection, only long optional parameters fall back to a
                // value from the interface; every other kind needs a wired ident.
                if (typeof(T) != typeof(long))
                {
                    return false;
                }

                value = extension.FBlock.BlockInterface.GetChildByName(memberName).GetValue<T>();
                return true;
            }
        }

        private long GetConstantValue(IFNode targetPinNode)
        {
            // The pin's ident was already checked against IdentKind.Constant by the helper, so the
            // cast matches; LIntVal of its constant value is returned.
            return ((Siemens.Welrator.Safety.Interface.Common.Idents.IConstantWrapper)targetPinNode.Ident).ConstantValue.LIntVal;
        }

        private Siemens.Welrator.Safety.Interface.Common.Idents.ISimpleAccessWrapper GetSimpleAccessValue(IFNode pinNode)
        {
            return ((Siemens.Welrator.Safety.Interface.Common.Idents.ISimpleAccessWrapper)pinNode.Ident);
        }

        /// <summary>
        /// Position of the member among the call's input and in-out pins. An enable input takes the
        /// first slot and shifts every index by one. For example, with EN present and the member as
        /// the third input, IndexOf gives 2 and the result is 3.
        /// </summary>
        private uint GetIndexForMemberName(IFNode connectedNode, IFCodeBlock calledBlock, string memberName)
        {
            var currentIndex = connectedNode.Connections.HasEnableInput ? 1 : 0;

            var dataMember = calledBlock.BlockInterface.GetChildByName(memberName);

            return (uint)(currentIndex + GetInputAndInOutDataMember(calledBlock).ToList().IndexOf(dataMember));
        }


        /// <summary>
        /// Inputs come before in-outs, matching the pin order on the call node.
        /// </summary>
        private IEnumerable<IFDataMember> GetInputAndInOutDataMember(IFCodeBlock calledBlock)
        {
            return calledBlock.BlockInterface.Inputs.Children.Concat(calledBlock.BlockInterface.InOuts.Children);
        }
    }
}
