namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the PnMrpRole attribute: the role of an interface in a media redundancy (MRP) ring. The
    /// names callers use for one role share its value, so a role set under one name is read under the others.</summary>
    public enum PnMrpRole
    {
        /// <summary>Not in a ring (no MRP role).</summary>
        NotInRing = 0,
        None = 0,
        NONE = 0,
        Undefined = 0,
        notInRing = 0,
        PnMrpRoleNone = 0,
        NotSet = 0,
        RoleNotDefined = 0,
        Off = 0,
        Empty = 0,
        NotSelected = 0,

        /// <summary>A client of the ring.</summary>
        Client = 1,
        client = 1,
        ClientRole = 1,

        /// <summary>The manager of the ring.</summary>
        Manager = 2,
        MANAGER = 2,
        manager = 2,
        ManagerRole = 2,

        /// <summary>A manager that decides itself whether it manages the ring (manager auto).</summary>
        ManagerAuto = 3,
        AutoManager = 3,
        ManagerAutomatic = 3,
        AutomaticMrpManager = 3,
        AutoMRPManager = 3,
        managerAutoRing = 3,
        ManagerAutoRole = 3,

        /// <summary>Manager auto as the standard defines it.</summary>
        NormManagerAuto = 4,

        Auto = 10,
        AutonomousManager = 11,
        CLIENT_MANAGER = 12,
        ManagerAndAutoMrpOperation = 13,
        ManagerAuthOrClient = 14,
        ManagerAutoWithoutClientRole = 15,
        ManagerReadBack = 16,
        ManagerRedundancyExtension = 17,
        ManagerWithAutoManager = 18,
        MrpManagerAutoSupported = 19,
        MrpNormManagerAutoSupported = 20,
        REDUNDANT_CLIENT_MANAGER = 21,
        REDUNDANT_MANAGER = 22,
        Redundancy = 23,
        RingClosed = 24,
        VirtualClient = 25,
        managerAutoConfig = 26,
        ManagerAutoWithoutAcf = 27,
        ManagerAutoPlc = 28,
        ManagerAutoOutsideProject = 29,
        RingManagerRedundant = 30,
        AutoCandidate = 31
    }
}
