namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The line comment logic of the PLC languages (named by BRIVOBEXLineCommentLogicV16, LineCommentLogicV15_1, LineCommentOpns).
    /// </summary>
    public interface ILineCommentLogic
    {
    }
}
