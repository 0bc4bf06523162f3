namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    public class BlockIdentitySelectorBase
    {
    }
}
