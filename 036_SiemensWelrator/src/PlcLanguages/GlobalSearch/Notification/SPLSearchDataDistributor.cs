namespace Siemens.Welrator.PlcLanguages.GlobalSearch.Notification
{
    public class SPLSearchDataDistributor
    {
    }
}
