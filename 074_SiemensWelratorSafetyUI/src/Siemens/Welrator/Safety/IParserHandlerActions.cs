namespace Siemens.Welrator.Safety
{
    public interface IParserHandlerActions
    {
    }
}
