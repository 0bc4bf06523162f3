namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    /// <summary>
    /// Name identifies the operation; Operation is the text inserted into the equation.
    /// </summary>
    public interface IFLGOperation
    {
        string Name { get; }
        /// <summary>
        /// The operation as string like "+", "-" or "and".
        /// After adding this operation to an equation string, this string will appear in the FLG specific expression representation.
        /// Prior to generating DLC code the string will be translated into a valid boolean expression.
        /// </summary>
        string Operation { get; }
    }
}
