namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface
{
    /// <summary>
    /// The number of blanks an STL statement's text puts before each of its parts (AwlStatement
    /// writes them with WriteString, which casts the value to the count): the label starts the
    /// line, the operation and the operand follow one blank after what precedes them.
    /// </summary>
    public enum NumBl
    {
        Label = 0,
        Operation = 1,
        Operand1 = 1
    }
}
