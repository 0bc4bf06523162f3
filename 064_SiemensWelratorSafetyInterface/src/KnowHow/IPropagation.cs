using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IPropagation : IPropagationBase
    {
        /// <summary>
        /// Gets whether the PropagationInfo caintains the correction select information.
        /// </summary>
        bool HasCorrectionMacroSelector { get; }

        /// <summary>
        /// Contains the macro select information for correction files.
        /// Undefined if HasCorrectionMacroSelector property is false.
        /// Check the HasCorrectionMacroSelector property before attempting to read this property!
        /// </summary>
        IPropagationMacroSelector CorrectionMacroSelector { get; }

        /// <summary>
        /// Gets whether the PropagationInfo contains the macro select information for normal run/ test mode.
        /// </summary>
        bool HasPropagationMacroSelector { get; }

        /// <summary>
        /// Contains the macro select information for normal run/test mode.
        /// Undefined if HasPropagationMacroSelector property is false.
        /// Check the HasPropagationMacroSelector property before attempting to read this property!
        /// </summary>
        IPropagationMacroSelector PropagationMacroSelector { get; }

        /// <summary>
        /// Retrieves whether the PropagationInfo expected the calculation method for simulation (simulation connections)
        /// </summary>
        bool HasSimulationMacroSelector { get; }

        /// <summary>
        /// Undefined unless HasSimulationMacroSelector is true. Check that flag first, as with the
        /// other selectors.
        /// </summary>
        IPropagationMacroSelector SimulationMacroSelector { get; }

        /// <summary>
        /// Retrieves whether the PropagationInfo doesn't need a correction for eliminated levels.
        /// </summary>
        bool HasEliminationMacroSelector { get; }

        /// <summary>
        /// Undefined unless HasEliminationMacroSelector is true. Check that flag first.
        /// </summary>
        IPropagationMacroSelector EliminationMacroSelector { get; }
    }

    /// <summary>
    /// Is the base information about an safety block parameter, contain the minimum datatype of the safety library block parameter.
    /// </summary>
    public interface IPropagationBase
    {
        /// <summary>
        /// Returns data type of safety block parameter
        /// </summary>
        TypeClass SourceDataType { get; }

        /// <summary>
        /// Target type of the propagation. IsPropagationOfType compares it together with
        /// SourceDataType.
        /// </summary>
        TypeClass DestinationDataType { get; }

        PropagationType PropagationType { get; } //mainly used for domain specific language not by core services (CS)

        string CodedVariable { get; } // mainly used for domain specific language not by core services (CS)

        /// <summary>
        /// Name of the B-signature that belongs to this propagation.
        /// </summary>
        string BSignatureName { get; }

        /// <summary>
        /// Check whether the PropagationType is the same as the given parameter.<br>
        /// This function compare the PropagationType in detail when given parameters are in vector type.<br>
        /// The vector parameters must be in the same length between source and destination, otherwise false will be returned.<br>
        /// </summary>
        /// <param name="parameterSrcType">type of source</param>
        /// <param name="parameterDestType">type of destination</param>
        /// <returns>true- The expected propagation type is same as PropagationType;<br>
        /// false- It is not.</returns>
        bool IsPropagationOfType(TypeClass parameterSrcType, TypeClass parameterDestType);
    }

    /// <summary>
    /// Names read as source, "To", destination. "1" marks a scalar and "Vector" an array. Vector
    /// pairs must have equal length.
    /// </summary>
    public enum PropagationExpectationType
    {
        None,
        NotAllowed, // place holder for expectations not known by the compiler
        Bool1ToBool1,
        Bool1ToBoolVector,
        Bool1ToRealVector,
        Bool1ToIntBoolVector,
        Bool1ToDIntBoolVector,
        Bool1ToWordBoolVector,
        Bool1ToDWordBoolVector,
        BoolVectorToBool1,
        RealVectorToBool1,
        IntBoolVectorToBool1,
        DIntBoolVectorToBool1,
        WordBoolVectorToBool1,
        DWordBoolVectorToBool1,
        BoolVectorToBoolVector,
        BoolVectorToRealVector,
        BoolVectorToIntBoolVector,
        BoolVectorToDIntBoolVector,
        BoolVectorToWordBoolVector,
        BoolVectorToDWordBoolVector,
        Real1ToReal1,
        Real1ToRealVector,
        RealVectorToReal1,
        Int1ToInt1,
        Int1ToIntVector,
        Int1ToDIntVector,
        IntVectorToInt1,
        DInt1ToDInt1,
        Dint1ToIntVector,
        DInt1ToDIntVector,
        DIntVectorToDInt1,
        IntVectorToIntVector,
        IntVectorToDIntVector,
        DIntVectorToIntVector,
        DIntVectorToDIntVector,
        // The call types a library element's PropagationExpectation names in its CallType element (the readers parse it into
        // this enum), as the F-compiler's propagation expectation factory compares them: the F-OB's first and second call,
        // a call from a plain block, a call from a user block (values follow the last one).
        FobFirstCall,
        FobSecondCall,
        Plain,
        User
    }

    public interface IPropagationExpectation
    {
        PropagationExpectationType ExpectationType { get; }
        /// <summary>
        /// Position that this expectation applies to.
        /// </summary>
        int Index { get; }
    }
}
