namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Names how long the host keeps a service class: for a project or for the whole system.
    /// </summary>
    public class LifeHandlingClassAttribute : System.Attribute
    {
        public const string LifeHandlingClassPROJECT = "PROJECT";

        public const string LifeHandlingClassSYSTEM = "SYSTEM";

        public LifeHandlingClassAttribute(string lifeHandlingClass)
        {
            LifeHandlingClass = lifeHandlingClass;
        }

        public string LifeHandlingClass { get; }
    }
}
