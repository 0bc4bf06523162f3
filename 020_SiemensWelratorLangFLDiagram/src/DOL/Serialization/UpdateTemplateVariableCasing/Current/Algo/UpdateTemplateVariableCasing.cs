using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current.Algo
{
    /// <summary>
    /// Stateless helper that rewrites template variable names to the casing given by the gate's
    /// template definitions.
    /// </summary>
    static class UpdateTemplateVariableCasing
    {


        /// <summary>
        /// Update the template-variable name casing.
        /// </summary>
        /// <returns>A copy of the list of the template variables where the names have been fixed.</returns>
        public static IEnumerable<BaseTemplateCurrent> UpdateTemplateVariableNameCasing
                                                                (
                                                                    IEnumerable<BaseTemplateCurrent> templateVariableEnumeration,
                                                                    IList<string> possibleTemplateValues
                                                                 )
        {

            // A null input yields an empty list instead of throwing, so callers may pass null.
            IList<BaseTemplateCurrent> templateVariableList = templateVariableEnumeration == null
                                                                         ? new List<BaseTemplateCurrent>(0)
                                                                         : templateVariableEnumeration.ToList();

            foreach (BaseTemplateCurrent template in templateVariableList)
            {
                var newName = GetCorrectCasingForName(template.Name, possibleTemplateValues);
                // Names are assigned only when they differ ordinally, avoiding needless setter
                // calls on unchanged templates.
                if (!string.Equals(newName, template.Name, System.StringComparison.Ordinal))
                {
                    template.Name = newName;
                }
            }

            // The returned list is new, but the template objects in it are the caller's, already
            // updated in place.
            return templateVariableList;
        }

        /// <summary>
        /// Gets a string of with the correct casing, if possible. The casing is determined by
        /// the possible names.
        /// </summary>
        /// <returns>The string input 'name' if it was not found in the list of 'possibleNames,
        /// else the value from the list of 'possibleNames' with the correct casing</returns>
        public static string GetCorrectCasingForName(string name, IList<string> possibleNames)
        {
            string result = name;

            // only if item exists
            if (possibleNames != null && possibleNames.Contains(name)) // straight casing match
            {
                result = name;
            }
            else if (possibleNames != null)  // only if item exists
            {
                // not straight match get the correct casing.
                foreach (string possibleName in possibleNames)
                {
                    // With several case-insensitive matches the last one in the list wins, e.g.
                    // "in" against ["IN","In"] gives "In". No match returns the name unchanged.
                    if (string.Equals(possibleName, name, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        result = possibleName;
                    }
                }
            }

            return result;
        }
    }
}
