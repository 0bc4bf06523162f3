namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The comment logic of the PLC languages (implemented by BRIVOBEXCommentLogicV16, CommentLogicV15_1).
    /// </summary>
    public interface ICommentLogic : ICalculateInterface
    {
    }
}
