namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The instance supervisions of a data block.
    /// </summary>
    public interface IInstSupervisionContainer
    {
        /// <summary>Whether the container was copied and its instance supervisions are not recreated yet.</summary>
        bool HasCopyFlag { get; }

        /// <summary>The groups of instance supervisions the container holds.</summary>
        System.Collections.Generic.IEnumerable<IInstSupervisionGroup> AggregatedInstSupervisionGroups { get; }

        /// <summary>Adapts the container's idents to the instance's changed interface.</summary>
        void CheckAndAdaptIdents();

        /// <summary>The number of supervisions the container holds.</summary>
        int SupervisionCount { get; }
    }
}
