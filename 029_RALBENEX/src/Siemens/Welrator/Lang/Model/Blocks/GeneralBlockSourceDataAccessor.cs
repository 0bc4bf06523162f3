namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The accessor of the general block source attribute set: the set's type, under which a core object gives it.
    /// </summary>
    public static class GeneralBlockSourceDataAccessor
    {
        public static readonly System.Type Type = typeof(IGeneralBlockSourceData);
    }
}
