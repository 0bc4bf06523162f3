namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultiAssignment
{
    /// <summary>The assignment facts of one IO device interface that the multi-assignment checkers judge.</summary>
    public interface IMultiAssignmentConfigurationDto
    {
        /// <summary>Number of controllers the device is assigned to.</summary>
        int TargetPlcCount { get; }

        /// <summary>Number of controllers assigned to the partner interface module.</summary>
        int TargetPlcOfPartnerIMCount { get; }

        bool PartnerAndTargetAreEqual { get; }
    }
}
