namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// An operand a supervision refers to, such as the supervision FB assigned to an instance.
    /// </summary>
    public interface IOperandContainer
    {
        /// <summary>The operand as it is shown (and written by Openness).</summary>
        string DisplayString { get; }

        /// <summary>The full path of the operand.</summary>
        string FullyQualifiedName { get; }
    }
}
