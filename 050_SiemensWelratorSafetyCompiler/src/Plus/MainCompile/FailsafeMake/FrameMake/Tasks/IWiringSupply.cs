namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    using Compiler.CodeGeneration.Macros.Operation;
    using Interface.CodeGeneration;
    using Interface.CompileInterface;
    using Interface.Compiler.BlockSupply;
    using Interface.Trees.Coded;
    using Lang.Types.DOLExternal.TypeSystem;
    using Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
    using System.Collections.Generic;
    using ICompileInterfaceMember = global::Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember;
    using IInstructionBlock = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IInstructionBlock;
    using IMacroInstruction = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IMacroInstruction;
    using ISystemMacroInserter = global::Siemens.Welrator.Safety.Interface.Compiler.BlockSupply.ISystemMacroInserter;
    using MacroLookupIds = global::Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds;

    /// <summary>
    ///  This class is responsable to create "wiring" which means it
    /// creates an assignment or an operation from source member of
    /// the src dbs to the destition member of the dest dbs
    /// using a macro instruction which decides
    /// how the value of the source dbs can be assigned
    /// to the destition dbs's value.
    /// It depends on the value type of the source and dest.
    ///
    /// The internal structure of the Wire structure is used to access neccessaray
    /// plain information from coded structures
    /// </summary>
    internal interface IWiringSupply
    {
        /// <summary>
        /// Gets the macro inserter.
        /// </summary>
        /// <value>
        /// The macro inserter.
        /// </value>
        ISystemMacroInserter MacroInserter { get; }

        /// <summary>
        /// Creates the wiring.
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        /// <param name="wire">The wire.</param>
        void Wire(WiringStateElementContainer wiringState, Wire wire);

        /// <summary>
        /// Creates the wiring. The wiring used for cover error process image and value parameter.
        /// This uses the value corresponding qualifier to calculate the value. 
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        /// <param name="wireFunc">The wire func.</param>
        void FromProcessImageValue(WiringStateElementContainer wiringState, WireFunc wireFunc);

        /// <summary>
        /// Creates the wiring. The wiring used for cover error process image and value parameter.
        /// This loads the coded member from value as source. 
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        /// <param name="wireFunc">The wire func.</param>
        void FromProcessImageQualifier(WiringStateElementContainer wiringState, WireFunc wireFunc);

        /// <summary>
        /// Creates the wiring. From OneQualifierConverter.
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        /// <param name="wireFunc">The wire func.</param>
        void FromOneQualifierConverter(WiringStateElementContainer wiringState, WireFunc wireFunc);

        /// <summary>
        /// Creates the wiring for DWordMultiQualifierConverter.
        /// </summary>
        /// <param name="wiringState">State of the wiring.</param>
        /// <param name="wireFunc">The wire func.</param>
        void FromMulti(WiringStateElementContainer wiringState, WireFunc wireFunc);

        /// <summary>
        /// Creates the wiring.
        /// </summary>
        /// <remarks>
        /// aka process image wiring for QualifierMap member
        /// It tries to map the retrieved member via DcsFunctionalMemberSemanticMapper.
        /// I If the resolved child is a Scalar it wires directly otherwise not.
        /// Up to now there is no use case for this.
        /// </remarks>
        /// <param name="wiringState">State of the wiring.</param>
        /// <param name="wireFunc">The wire func.</param>
        void FromMultiXP(WiringStateElementContainer wiringState, WireFunc wireFunc);

        /// <summary>
        /// Wires a source made of two double words into a single long word destination member.
        /// </summary>
        void FromTwoDWordsToOneLWord(WiringStateElementContainer wiringState, WireFunc wireFunc);

        /// <summary>
        /// Picks the macro instruction for the lookup id from the source and destination type
        /// classes, so the same lookup can yield different macros for different type pairs.
        /// </summary>
        IMacroInstruction CreateMacroInstruction(MacroLookupIds macroLookupIds, TypeClass srcType, TypeClass destClass);

        /// <summary>
        /// The instruction block into which the macro instructions created here are inserted.
        /// </summary>
        IInstructionBlock Block { get; }

        InterfaceMapper InterfaceMapper { get; }

        /// <summary>
        /// Resolves the compile interface member of the block that belongs to the named parameter.
        /// </summary>
        ICompileInterfaceMember GetCompileInterfaceMember(Block block, string parameter);

        /// <summary>
        /// Places the value for a direct wire to a block into the current macro; the macro must
        /// already be created, for example by CreateMacroInstruction.
        /// </summary>
        void PlaceValue(WiringStateElementContainer wiringState, IMacroInstruction currentMacro,
            MacroWireToBlock macroWireToBlock);

        /// <summary>
        /// Places values inside a foreach scope; every member given is wired using the given data
        /// type as its type class.
        /// </summary>
        void PlaceValue(
            WiringStateElementContainer wiringState,
            IMacroInstruction currentMacro,
            MacroWireInForeachScope macroWireInForeachScope,
            IEnumerable<ICompileInterfaceMember> members,
            TypeClass dataType);

        /// <summary>
        /// Places values into an array on the block whose index is derived from the container;
        /// packGroup defaults to 0 when no packing group is given.
        /// </summary>
        void PlaceValue(
            WiringStateElementContainer wiringState,
            IMacroInstruction currentMacro,
            MacroContainerBasedIndexArrayWireToBlock macroWireToBlock,
            IEnumerable<ICompileInterfaceMember> members,
            uint packGroup = 0);

        /// <summary>
        /// Prepares the wiring state before any Wire or PlaceValue call for that state is made.
        /// </summary>
        void Init(WiringStateElementContainer wiringState);

        /// <summary>
        /// Insert wiring for inMember based on outMember.
        /// </summary>
        /// <param name="wire">Wire</param>
        /// <param name="inMember">Target member</param>
        /// <param name="outMember">Source member</param>
        /// <param name="checkXpWiring">For Shared/Crossproduct covers the actual wiring is not done with the local input members but with the respective Drivers input
        ///                              So we need to check if this is the current call and add the wiring</param>
        void InsertWiring(BaseWire wire, ICompileInterfaceMember inMember, ICompileInterfaceMember outMember, bool checkXpWiring = false);
    }
}
