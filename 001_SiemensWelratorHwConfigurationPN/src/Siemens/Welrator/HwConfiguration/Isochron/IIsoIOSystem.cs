namespace Siemens.Welrator.HwConfiguration.Isochron
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;

    /// <summary>
    /// An IO system seen by the isochronous mode: its name and numbers, its application cycle and
    /// delay limits, and which IO system leads it. The cycle calculations take their arguments from
    /// the method data.
    /// </summary>
    public interface IIsoIOSystem
    {
        IConfigObject GetConfigObject();

        string GetName();

        uint GetIoSystemNumber();

        uint GetIoSystemPositionNumber();

        float GetAppCycleTime(IMethodData methodData);

        float[] GetPossAppCycle(IMethodData methodData);

        int GetCACF(IMethodData methodData);

        uint GetIsoMinDelayTime();

        uint GetIsoMaxDelayTime();

        long GetIsoTcaValid(IMethodData methodData);

        void SetIsoTcaStart(IMethodData methodData);

        /// <summary>
        /// The IO system that leads this one's device, or null; <paramref name="outerLeadingIOSystem"/>
        /// is the one that leads from outside.
        /// </summary>
        IIsoIOSystem GetLeadingIoSystem(IList<IIsoIOSystem> isoIoSystems, out IIsoIOSystem outerLeadingIOSystem);

        AlignmentStates GetAlignmentState(IList<IIsoIOSystem> isoIoSystems);
    }
}
