/*
 * Reports whether a block has an ancestor and whether it has a follower.
 */
namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IBasicBlockBase
    {
        bool HasAncestor { get; }
        bool HasFollower { get; }
    }
}
