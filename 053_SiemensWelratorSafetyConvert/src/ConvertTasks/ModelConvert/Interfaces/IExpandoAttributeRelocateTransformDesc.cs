namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Relocates an expando attribute to an attribute of another object (reached by the source-to-target resolver).
    /// </summary>
    internal interface IExpandoAttributeRelocateTransformDesc : IExpandoAttributeTransformDesc, IAttributeRelocateTransformDesc
    {
    }
}
