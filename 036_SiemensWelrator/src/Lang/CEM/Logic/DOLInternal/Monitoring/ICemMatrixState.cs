namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Monitoring
{
    /// <summary>
    /// Cause and effect states are looked up by index here; ICemMatrixState adds lookup by model
    /// id.
    /// </summary>
    public interface ICauseEffectStateByIndex : IOnlineValueBase
    {
        bool IsCauseActive(int causeIdx);
        bool IsEffectActive(int effectIdx);
    }

    /// <summary>
    /// Represents the state of a Cause Effect Matrix during online monitoring
    /// </summary>
    public interface ICemMatrixState : ICauseEffectStateByIndex
    {
        /// <summary>
        /// The id must name a cause or an effect; intersections are read through
        /// GetIntersectionState.
        /// </summary>
        bool IsCauseOrEffectActive(Logic.Model.ICemModelId causeOrEffectId);
        IntersectionState GetIntersectionState(Logic.Model.ICemModelId intersectionId);
    }
}
