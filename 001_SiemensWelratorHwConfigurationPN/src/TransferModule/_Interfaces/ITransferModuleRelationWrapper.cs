namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule._Interfaces
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;

    /// <summary>One relation of a transfer module to a module: where it lies in the transfer module, and whether it is only a placeholder.</summary>
    internal interface ITransferModuleRelationWrapper
    {
        IConfigBase TransferModule { get; }

        IConfigBase TransferModuleRelation { get; }

        TransferModuleRelationWrapperContainer WrapperContainer { get; }

        TransferModuleRelationWrapperContainer.DegreeOfRelationConsistency DegreeOfConsistency { get; }

        ushort TargetOffset { get; }

        bool IsDummy { get; set; }
    }
}
