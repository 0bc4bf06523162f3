namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    /// <summary>
    /// How a handled change bears on the safety baseline's post check (the kind event handlers name).
    /// </summary>
    public enum BaselinePostCheckType
    {
        PossiblyReinterpretsSafetyRelatedData
    }
}
