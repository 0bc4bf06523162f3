namespace Siemens.Welrator.Safety.UI.Controls
{
    public class RuntimegroupBaseView
    {
    }
}
