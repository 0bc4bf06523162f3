/*
 * Classic concept's driver blocks model, taking all behaviour from ModelBase and adding only the
 * IFClassicDriverBlocksModel interface.
 */
namespace Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.Entities.Blocks
{
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks;

    internal class FClassicDriverBlocksModel : ModelBase, IFClassicDriverBlocksModel
    {
    }
}
