namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate
{
    /// <summary>
    /// Holds values of the AS object model for the writers; the transformations name it as ValueContainer.
    /// </summary>
    public class ValueContainer
    {
    }
}
