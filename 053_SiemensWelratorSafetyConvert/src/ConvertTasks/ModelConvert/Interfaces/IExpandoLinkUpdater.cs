using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    /// <summary>
    /// Class which updates corresponding linkgroups on an Expando, span a hierarchy.
    /// </summary>
    internal interface IExpandoLinkUpdater
    {
        /// <summary>
        /// Sets the lnks for the specific expando and all child expandos to the new generation.
        /// </summary>
        /// <param name="newObjectType">new object type to use</param>
        /// <param name="expandoType">old expando type, to look up on object</param>
        /// <param name="linkNames">link names to update</param>
        void Relink(System.Type newObjectType, System.Type expandoType, params string[] linkNames);

        /// <summary>
        /// Sets the lnks for the specific expando and all child expandos to the new generation "Lookup Integer Pattern"
        /// </summary>
        /// <param name="newObjectType">new object type to use</param>
        /// <param name="expandoType">old expando type, to look up on new object</param>
        /// <param name="linkNames">link names to update</param>
        void RelinkWithPattern(System.Type newObjectType, System.Type expandoType, params string[] linkNames);
    }
}
