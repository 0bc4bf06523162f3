// Stands in for the host framework's Siemens.Automation.Basics.Argument: checks of the arguments a method is given.
namespace Siemens.Automation.Basics
{
    public static class Argument
    {
        /// <summary>Throws ArgumentNullException, naming the parameter, where the value is null.</summary>
        public static void CheckNotNull(object value, string parameterName)
        {
            if (value == null)
                throw new System.ArgumentNullException(parameterName);
        }
    }
}
