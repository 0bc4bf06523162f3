namespace Siemens.Welrator.Safety.Interface.FOM
{
    // An F-function is an F-code block, as IFFunctionBlock is (073's FFunction is an FCodeBlock; 050 passes it as one).
    public interface IFFunction : IFCodeBlock
    {
    }
}
