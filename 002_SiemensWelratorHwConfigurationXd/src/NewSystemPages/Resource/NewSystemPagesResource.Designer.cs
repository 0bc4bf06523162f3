namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Resource
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class NewSystemPagesResource {

        private static global::System.Resources.ResourceManager resourceMan;

        internal NewSystemPagesResource() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Resource.NewSystemPagesResource", typeof(NewSystemPagesResource).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
