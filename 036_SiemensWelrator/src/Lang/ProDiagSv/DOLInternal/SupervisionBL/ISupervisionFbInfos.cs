namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// What a supervision FB defines for all its supervisions: the global enabler and the category properties.
    /// </summary>
    public interface ISupervisionFbInfos
    {
        /// <summary>The operand that enables all supervisions of the FB, or null.</summary>
        IOperandContainer GlobalEnabler { get; }

        ICategoryPropertiesRepository CategoryPropertiesRepository { get; }
    }
}
