namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    /// <summary>
    /// Implements different wiring algorithm.
    /// </summary>
    internal interface IWiringAlgorithm
    {
        /// <summary>
        /// Defaults the wiring.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void DefaultWiring(Wire wire);

        /// <summary>
        /// Wires from the data byte value member.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void DataByteValueWiring(Wire wire);

        /// <summary>
        /// Handles the data byte as source but for outqualifier and outerror.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void DataByteQualifierWiring(Wire wire);

        /// <summary>
        /// Wirings to the QAnalogElement.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void QAnalogWiring(Wire wire);

        /// <summary>
        /// Wiring, wiring for ackOp codedElemenet.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void SystemAckOpCodedWiring(Wire wire);

        /// <summary>
        /// Wires the ack op to usages on Frame.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void AckOpWiring(Wire wire);

        /// <summary>
        /// Wiring for FOB.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void FobWiring(Wire wire);

        /// <summary>
        /// Wiring for formula block.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void FormulaWiring(Wire wire);

        /// <summary>
        /// Diffs the coded wiring.
        /// </summary>
        /// <param name="wire">The wire.</param>
        void DiffCodedWiring(Wire wire);
    }
}
