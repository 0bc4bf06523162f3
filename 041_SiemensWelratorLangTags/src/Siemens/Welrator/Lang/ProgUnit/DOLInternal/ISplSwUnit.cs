using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>
    /// A software unit of a target; the tag system reads only its core object. (Part 036 holds the
    /// whole interface; its other members need types that no part in the build holds.)
    /// </summary>
    public interface ISplSwUnit : IBusinessLogicObject
    {
    }
}
