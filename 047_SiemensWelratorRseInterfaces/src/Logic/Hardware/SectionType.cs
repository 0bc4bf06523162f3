namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    #region SectionType
    public enum SectionType
    {
        /// <summary>
        /// None is 0 and is the value of an unset section type.
        /// </summary>
        None, Component, Familiy, Comment, Attribute,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        ComponentSection = 5,
        FamilySection = 6,
        HardwareCatalog = 7,
        SectionAttribute = 8,
        SimaticManagerConfigurationSection = 9,
    }
    #endregion
}
