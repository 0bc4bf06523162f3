namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    /// <summary>
    /// Records, on an event handler, how the handled change bears on the safety baseline's post check, with a
    /// comment for the reviewer.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method | System.AttributeTargets.Class, AllowMultiple = true)]
    public class BaselinePostCheckInformationAttribute : System.Attribute
    {
        public BaselinePostCheckInformationAttribute(BaselinePostCheckType postCheckType)
        {
            PostCheckType = postCheckType;
        }

        public BaselinePostCheckType PostCheckType { get; }

        public string Comment { get; set; }
    }
}
