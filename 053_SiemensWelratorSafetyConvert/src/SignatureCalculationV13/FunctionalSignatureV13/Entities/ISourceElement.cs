/*
 * Uniform view of one source element before it becomes a functional element. It covers the gate
 * type, source and destination types, classification flags and ident data. It also covers call
 * details such as the called block, EN and instance data. The flags let handlers pick an element
 * without knowing its concrete type.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface ISourceElement
    {
        // used for alle src elem
        GateType GateType { get; }

        TypeClass SrcType { get; }

        TypeClass DestType { get; }
        
        /// <summary>
        /// A numeric common type, unlike the TypeClass values of SrcType and DestType.
        /// </summary>
        uint CommonSrcType { get; }

        bool IsNegated { get; }
        
        bool IsOverflowGate { get; }
        
        bool IsCall { get; }
        
        bool IsUserCall { get; }
        
        bool IsLibraryCall { get; }
        
        bool IsContact { get; }
        
        bool IsInputContact { get; }
        
        bool IsTab { get; }
        
        bool IsTabOperand { get; }
        
        bool IsCoil { get; }
        
        bool IsMacro { get; }
        
        bool IsLabel { get; }
        
        bool IsJump { get; }
        
        // for ops (src, dest types) und calls
        bool HasIdent { get; }

        IIdentDataAccess IdentDataAccess { get; }

        // for calls
        IFBlock CalledBlock { get; }

        bool CallHasEn { get; }

        bool CallHasInstanceDataBlock { get; }

        /// <summary>
        /// Pairs with CallHasInstanceDataBlock, which tells whether this ident data applies.
        /// </summary>
        IIdentDataAccess InstanceDataBlockIdentDataAccess { get; }

        bool CallHasMultiInstance { get; }

        string MacroIdentifier { get; }
    }
}
