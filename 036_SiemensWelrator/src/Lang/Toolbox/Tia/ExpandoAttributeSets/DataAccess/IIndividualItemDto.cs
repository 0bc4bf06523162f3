namespace Siemens.Welrator.Lang.Toolbox.Tia.ExpandoAttributeSets.DataAccess
{
    /// <summary>
    /// A data transfer object that is stored as an item of its own in an expando attribute set.
    /// </summary>
    public interface IIndividualItemDto
    {
    }
}
