namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The line comment logic of the PLC languages (named by BRIVOBEXLineCommentLogicV16, LineCommentLogicV15_1, LineCommentOpns):
    /// the strategy a line comment imports and exports itself with.
    /// </summary>
    public interface ILineCommentLogic : ICalculateInterface
    {
    }
}
