namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// Supervision category with its display class and optional block enabler.
    /// </summary>
    public interface IGraphAlarmSupervisionCategory
    {
        ushort CategoryId { get; }
        string GetCategoryName();
        IGraphAlarmSupervisionCategoryEnabler Enabler { get; }
        void SetEnabler(IGraphAlarmSupervisionCategoryEnabler enabler);
        /// <summary>
        /// Sets the enabler.
        /// </summary>
        /// <param name="enablerName">Name of the block enabler.</param>
        /// <param name="uId">The uId of the enabler in compile data.</param>
        void SetEnabler(string enablerName, int uId);
        /// <summary>
        /// Display class, set by ID and named like the category.
        /// </summary>
        ushort DisplayClassId { get; }
        string GetDisplayClassName();
        void SetDisplayClassId(ushort displayClassId);
    }

    /// <summary>
    /// Enabler reference; UId identifies it in compile data.
    /// </summary>
    public interface IGraphAlarmSupervisionCategoryEnabler
    {
        int RefId { get; }
        int UId { get; }

        string GetName();
    }
}
