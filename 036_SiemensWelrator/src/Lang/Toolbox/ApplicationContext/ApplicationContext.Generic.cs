namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    /// <class_purpose>
    /// Generic base class for context classes that represent an application state. 
    /// </class_purpose>
    public abstract class ApplicationContext<T> : ApplicationContext where T : ApplicationContext, new()
    {
        /// <summary>
        /// Test if a application context of generic type is active
        /// </summary>
        public static bool IsRunning => ApplicationContext.IsRunning<T>();

        // Methode to activate the ApplicationContext
        public static System.IDisposable ActivateContext() => new T();
    }

    /// <summary>
    /// PlcLibraryGeneration provides a mechanism to indicate that library elements should be handled differently. 
    /// Important: The PlcLibraryGeneration should only be a marker for Library Import and not ensure special Behavior.
    /// Therefore a seperate attribute is used to hold the information.
    /// </summary>
    public sealed class PlcLibraryGeneration : ApplicationContext<PlcLibraryGeneration>
    {
        private PatchLibObjectData m_PatchLibObject;

        /// <summary>
        /// Reads give null and writes are silently dropped unless the current application context
        /// is a PlcLibraryGeneration.
        /// </summary>
        public static PatchLibObjectData PatchLibObject
        {
            get
            {
                // Stored on the context instance, so the data ends with that context.
                return (ApplicationContext.Current as PlcLibraryGeneration)?.m_PatchLibObject;
            }
            set
            {
                if (ApplicationContext.Current is PlcLibraryGeneration plcLibraryGeneration)
                {
                    plcLibraryGeneration.m_PatchLibObject = value;
                }
            }
        }
    }
}
