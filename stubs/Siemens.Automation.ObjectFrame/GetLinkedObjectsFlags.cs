// Stands in for the host framework's object frame: how linked objects are looked up. The objects in
// memory have only the links their relations hold, so every lookup gives those.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [Flags]
    public enum GetLinkedObjectsFlags : long
    {
        None = 0,
        GetDestObjects = 1,
        GetLinkedObjectsFromDropletManager = 2,
        Childs = 4,
        Children = Childs,
        ActiveAndReadable = 8,
        ActiveObject = 16,
        All = -1,
        AllowUnspecifiedDirection = 32,
        AutomaticallyCreateMissingLinkedObjects = 64,
        CanBeEmpty = 128,
        CaseSensitiveObjectRefName = 256,
        CheckIsEnabled = 512,
        ConfiguredObjectsOnly = 1024,
        ConsiderChildCollectionObjects = 2048,
        ContainerRecursive = 4096,
        DoNotResolveLogicalInterfaceReferences = 8192,
        DoNotUseTemplateLinks = 16384,
        ExportedOnly = 32768,
        Forward = 65536,
        GetIntraDocumentObjectsOnly = 131072,
        GetReferencingObjects = 262144,
        GetTargetObject = 524288,
        GoUp = 1048576,
        IgnoreChildren = 2097152,
        IncludeSlaveObjects = 4194304,
        Offline = 8388608,
        OmitAllReferencedObjects = 16777216,
        OmitGlobalMasterDerivation = 33554432,
        OnlyUseLinkedObjectsIfNeeded = 67108864,
        OnlyVisible = 134217728,
        Ordered = 268435456,
        Overloaded = 536870912,
        Partner = 1073741824,
        Physical = 2147483648,
        ReadOnly = 4294967296,
        RefitFilter = 8589934592,
        RetryOneTime = 17179869184,
        SearchInSource = 34359738368,
        SkipLoading = 68719476736,
        SkipUnloaded = 137438953472,
        SkipValidation = 274877906944,
        StopAtFrontdoor = 549755813888,
        SuppressTranslation = 1099511627776,
        UseFilter = 2199023255552,
        UsedInConfiguration = 4398046511104,
        foStrucCurrent = 8796093022208,
        LinksExpanded = 17592186044416,
        AsProposed = 35184372088832,
        SearchWithCommonFlag = 70368744177664,
        Result = 140737488355328,
        Unique = 281474976710656,
        IncludeOwner = 562949953421312,
        SourceObjects = 1125899906842624,
        InFwd = 2251799813685248,
        SelfDeleted = 4503599627370496,
        OnlyCurrent = 9007199254740992,
        ObjectList = 18014398509481984,
        DataLinks = 36028797018963968,
        Child = Childs,
        ReturnReadable = ActiveAndReadable,
        OnlyActiveLinks = ActiveObject,
        GetTarget = GetTargetObject,
        /// <summary>The elements that are targets of a subnet (the CPU common module among a CPU's). All 64 bits are
        /// taken, so it shares the bit of SuppressTranslation: that one is for looking up texts, a disjoint kind of
        /// lookup that never meets it in one call.</summary>
        SubNetTarget = SuppressTranslation,
        AnyInstance = 72057594037927936,
        DisableChanges = 144115188075855872,
        RoleInversion = 288230376151711744,
        ExcludeTartgtPartner = 576460752303423488,
        OtherHalfOfTwohalfedBothRelation = 1152921504606846976,
        OnlyReferenced = 2305843009213693952,
        /// <summary>The configuration objects of every kind are included.</summary>
        IncludeAllConfigObjects = 4611686018427387904,
        /// <summary>The configuration data the load matrix keeps coherent with the target are included.</summary>
        LoadmatrixCoherenceConfigurationData = long.MinValue,
        /// <summary>Objects of the relation's base types count too (as for any instance).</summary>
        AllowBaseTypes = AnyInstance
    }
}
