using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes
{
    /// <summary>
    /// Member values are implicit and start at 0, so inserting a member renumbers all later ones.
    /// </summary>
    internal enum FNodeType
    {
        DefaultGateNode,
        TabNode,
        UserCallNode,
        NumericEnableNode,
        LibraryCallNode,
        TabOperandNode,
        ContactNode,
        ImplicitConverterNode,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Access = 8,
        ArgTableIn = 9,
        ArgTableOut = 10,
        Call = 11,
        Delay = 12,
        FContactNode = 13,
        FDefaultNode = 14,
        FLibraryCallNode = 15,
        FNumericEnableNode = 16,
        FTabNode = 17,
        FTabOperandNode = 18,
        FUserCall = 19,
        Gate = 20,
        KhpLibraryDataBlock = 21,
        KhpUserDataBlock = 22,
        LibraryCall = 23,
        OverflowTab = 24,
        StatusAccess = 25,
    };

    /// <summary>
    /// A node of a network after tree building. Equality comes from IEquatable, so nodes can be
    /// used as keys.
    /// </summary>
    internal interface IFNode : IEquatable<IFNode>, IFNodeVisitable
    {
        GateType GateType { get; }
        FNodeType NodeType { get; }
        GateDataTypeData GateDataTypeData { get; }
        TypeClass SrcType { get; }
        TypeClass DestType { get; }
        IFNet FNet { get; }
        IFPlainSourceBlock ParentBlock { get; }
        IPlainSourceBlockContent ParentBlockContent { get; }
        [SuppressMessage("Simatic.Plc.Gen3.Csharp", "SIMCs82510:UseMostSpecificInterfaceRule", Justification = "Remove when refactoring is active.")]
        bool IsNegated { get; }
        bool IsOverflowGate { get; }
        /// <summary>
        /// Moegliche Werte:
        /// TRUE, FALSE
        /// Rueckgabe TRUE (ENOIsEnable == TRUE) bei UserCallnode,NumericEnablenode, LibraryCallnode, sonst FALSE
        /// Der Wert TRUE fuer andere Nodes wird nur intern (in ClassicIntg2) benutzt.
        /// </summary>
        bool EnoIsEnabled { get; }
        /// <summary>
        /// Moegliche Werte:
        /// TRUE, FALSE
        /// Rueckgabe TRUE (Callsdown > 1) bei UserCallnode,NumericEnablenode, LibraryCallnode
        /// Rueckgabe FALSE in jedem anderen Fall.
        /// </summary>
        bool ConnectedToMultiRoot { get; }
        /// <summary>
        /// The Is* flags classify the node without casting; check them before casting to a specific
        /// node interface such as IFLibraryCallNode.
        /// </summary>
        bool IsCall { get; }
        bool IsUserCall { get; }
        bool IsLibraryCall { get; }
        bool IsContact { get; }
        bool IsInputContact { get; }
        bool IsAckOpParameter { get; }
        bool IsLibraryParameterWithAllowedStandardReadWrite { get; }
        bool HasXRefLocation { get; }
        CrossRefLocation XRefLocation { get; }
        /// <summary>
        /// Read Ident only when HasIdent is true; the same pairing holds for HasXRefLocation and
        /// XRefLocation.
        /// </summary>
        bool HasIdent { get; }
        IIdentWrapper Ident { get; }
        int PathNumber { get; }
        IFNodeConnections Connections { get; }
        void Resolve();
        IFModules UsedFModules { get; }
        /// <summary>
        /// Returns only the optional parameters of the given type; OptionalParameters returns all
        /// of them.
        /// </summary>
        IEnumerable<IOptionalParameter> GetOptionalParameters(OptionalParameterType optionalParameterType);
        IEnumerable<IOptionalParameter> OptionalParameters { get; }
        [SuppressMessage("Simatic.Plc.Gen3.Csharp", "SIMCs82510:UseMostSpecificInterfaceRule", Justification = "Remove when refactoring is active.")]
        string Name { get; }

        IEnumerable<IFCommunication> UsedFCommunications { get; }
    }
}
