namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Describes a detail of a model element.
    /// </summary>
    public enum ModelElementDetail
    {
        /// <summary>
        /// The model element itself.
        /// </summary>
        Self = 0,
        /// <summary>
        /// The operand attached to a pin.
        /// </summary>
        Pin_AttachedOperand = 1,
        /// <summary>
        /// The name of a function.
        /// </summary>
        Function_Name = 2,
        /// <summary>
        /// The type-parameter of a function.
        /// </summary>
        Function_TypeParam = 3,
    }
}
