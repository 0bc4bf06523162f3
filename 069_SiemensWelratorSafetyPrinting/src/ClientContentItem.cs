namespace Siemens.Welrator.Safety.Printing
{
    public class ClientContentItem
    {
    }
}
