namespace Siemens.Welrator.Lang.ClientApi
{
    public class CaSoftwareProjectEnvironment
    {
    }
}
