namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection
{
    using System.Collections.Generic;

    /// <summary>A port of an online module, with the cable length measured on it and the partners seen there.</summary>
    public interface IOnlinePortData
    {
        IOnlineModuleData Parent { get; }

        string Name { get; }

        int ModuleNumber { get; }

        int PortNumberInModule { get; }

        /// <summary>Signal delay time measured on the port's cable.</summary>
        int CableLength { get; }

        IEnumerable<IOnlineRemotePartnerData> RemotePartners { get; }
    }
}
