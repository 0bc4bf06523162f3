namespace Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.Entities.Blocks
{
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;

    /// <summary>
    /// The blocks model of the classic driver: the model every driver concept has, nothing added.
    /// </summary>
    internal interface IFClassicDriverBlocksModel : IDriverBlocksModelBase
    {
    }
}
