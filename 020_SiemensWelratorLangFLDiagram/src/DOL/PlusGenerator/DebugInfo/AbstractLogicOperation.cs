using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    /// <summary>
    /// Represents a Ladder logic operation.
    /// </summary>
    /// <seealso cref="ILogicOperation" />
    internal abstract class AbstractLogicOperation : ILogicOperation
    {
        #region Public abstract

        /// <summary>
        /// Gets a value indicating whether this instance is first logic.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is first logic; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsFirstLogic { get; }
        #endregion

        #region Private and protected properties

        /// <summary>
        /// Gets the part status calculator.
        /// </summary>
        /// <value>
        /// The part status calculator.
        /// </value>
        protected IPartStatusCalculator PartStatusCalculator { get; }

        /// <summary>
        /// Gets or sets the RLO.
        /// </summary>
        /// <value>
        /// The RLO.
        /// </value>
        protected IDebugOperand Rlo { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractLogicOperation"/> class.
        /// </summary>
        /// <param name="partStatusCalculator">The part status calculator.</param>
        protected AbstractLogicOperation(IPartStatusCalculator partStatusCalculator)
        {
            // The calculator is stored without a null check; a null only fails later, when a
            // negated operand is added.
            PartStatusCalculator = partStatusCalculator;
        }
        #endregion

        #region Abstract protected methods

        /// <summary>
        /// Calculates the first logic of the lad logic operation.
        /// </summary>
        /// <param name="operandWithNegation">The negated operand.</param>
        /// <returns>The RLO debug information for the first logic.</returns>
        protected abstract IDebugOperand CalculateFirstLogic(IDebugOperand operandWithNegation);

        /// <summary>
        /// Calculates the logic for the lad logic operation.
        /// </summary>
        /// <param name="operandWithNegation">The negated operand.</param>
        /// <returns>The RLO debug information for the Ladder logic.</returns>
        protected abstract IDebugOperand CalculateLogic(IDebugOperand operandWithNegation);
        #endregion

        #region Public and protected virtual methods

        /// <summary>
        /// Adds the operand debug information.
        /// </summary>
        /// <param name="operand">The debug information for the operand.</param>
        /// <param name="calculationFlags">The calculation flags for the part which attach the <paramref name="operand"/>.</param>
        /// <returns>
        /// The result of the Ladder logic operation.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public virtual IDebugOperand AddOperand(IDebugOperand operand, CalculationFlags calculationFlags = CalculationFlags.None)
        {
            // Negation is applied to the operand before it is combined, so the result is built
            // from the inverted value.
            IDebugOperand operandWithNegation = GetOperandWithNegation(operand, calculationFlags);
            if (IsFirstLogic)
            {
                // The first operand starts the result, and every later operand is combined with
                // the current Rlo.
                Rlo = CalculateFirstLogic(operandWithNegation);
            }
            else
            {
                Rlo = CalculateLogic(operandWithNegation);
            }

            return Rlo;
        }

        /// <summary>
        /// Sets the rlo.
        /// </summary>
        /// <param name="rlo">The rlo.</param>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Because the method is safe if the argument is null")]
        public virtual void SetRlo(IDebugOperand rlo)
        {
            // Unlike the calculator's Rlo property, null is accepted here.
            Rlo = rlo;
        }

        /// <summary>
        /// Calculates the result.
        /// </summary>
        /// <returns>
        /// The result of the lad logic calculation.
        /// </returns>
        public IDebugOperand CalculateResult()
        {
            // The final value replaces Rlo, so further AddOperand calls build on the finished
            // result.
            Rlo = CalculateFinalRlo();
            return Rlo;
        }

        /// <summary>
        /// Calculates the final RLO.
        /// </summary>
        /// <returns>
        /// The final RLO.
        /// </returns>
        protected virtual IDebugOperand CalculateFinalRlo()
        {
            return Rlo;
        }

        /// <summary>
        /// Gets the operand with negation.
        /// </summary>
        /// <param name="operand">The operand.</param>
        /// <param name="calculationFlags">The calculation flags.</param>
        /// <returns>
        /// The operand with negation.
        /// </returns>
        protected IDebugOperand GetOperandWithNegation(IDebugOperand operand, CalculationFlags calculationFlags)
        {
            // Checks one bit, so extra flags set alongside Negated do not stop the negation.
            if ((calculationFlags & CalculationFlags.Negated) != CalculationFlags.Negated)
            {
                return operand;
            }

            return PartStatusCalculator.Negate(operand);
        }

        #endregion
    }
}
