/*
 * Turns a name into a namespace-conformant form in one of two ways. A name containing a hyphen
 * only has its hyphens replaced by underscores. Any other name is title-cased with the current
 * culture; a whitespace character between two uppercase letters becomes an underscore, and the
 * remaining spaces are removed.
 */
using Siemens.Welrator.Lang.BlockHandling.UI.NewBlock.Provider.Interface;
using System;


namespace Siemens.Welrator.Lang.BlockHandling.UI.NewBlock.Provider
{
    class NamespaceConformantOBNameProvider : INamespaceConformantNameConverter

    {
        /// <summary>
        /// A null name throws at the Contains call. For example, "a-b c" contains a hyphen, so it
        /// becomes "a_b c", and its space is kept.
        /// </summary>
        public string GetNamespaceCompatableName(string obNname)
        {
            string nameSpaceConformantName;
            if (obNname.Contains("-"))
            {
                nameSpaceConformantName = obNname.Replace("-", "_");
            }
            else
            {
                nameSpaceConformantName = GetOBDisplayNameWithoutSpecialCharectors(obNname);
            }

            return nameSpaceConformantName;
        }
        private string GetOBDisplayNameWithoutSpecialCharectors(string obNname)
        {
            // Title-casing first turns "cyclic interrupt" into "Cyclic Interrupt". The space there
            // follows a lowercase 'c', so it is later removed, giving "CyclicInterrupt".
            char[] TitleCasedObName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(obNname).ToCharArray();
            char[] NameSpaceConformedObNameCharectors = new char[obNname.Length];

            for (int i = 0; i < TitleCasedObName.Length; i++)
            {
                char CurrentChar = TitleCasedObName[i];

                // Only interior whitespace with uppercase letters on both sides becomes an
                // underscore. For example, "a b" title-cases to "A B", which yields "A_B".
                if (char.IsWhiteSpace(CurrentChar) && i > 0 && i < TitleCasedObName.Length - 1 && char.IsUpper(TitleCasedObName[i - 1]) && char.IsUpper(TitleCasedObName[i + 1]))
                {
                    NameSpaceConformedObNameCharectors[i] = '_';
                }
                else
                {
                    NameSpaceConformedObNameCharectors[i] = TitleCasedObName[i];
                }
            }
            string namespaceConformantName = new string(NameSpaceConformedObNameCharectors);
            // Only the space character is removed here. Other whitespace that was not turned into
            // an underscore stays in the result.
            namespaceConformantName = namespaceConformantName.Replace(" ", "");
            return namespaceConformantName;
        }
    }
}
