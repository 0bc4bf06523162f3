namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    #region SectionType
    public enum SectionType
    {
        /// <summary>
        /// None is 0 and is the value of an unset section type.
        /// </summary>
        None, Component, Familiy, Comment, Attribute
    }
    #endregion
}
