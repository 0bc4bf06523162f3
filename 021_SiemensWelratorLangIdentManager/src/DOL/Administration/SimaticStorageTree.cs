using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    /// <summary>
    /// implements a tree for simatic storage identifiers
    /// </summary>
    internal class SimaticStorageTree : SimaticStorageTreeBase<ISimaticStorage>,
        Interfaces.ISimaticStorageTree
    {
        /// <summary>
        /// Gets the name of the simatic storage tree key.
        /// </summary>
        /// <param name="ident">The identifier.</param>
        /// <returns>The key, or null if the identifier has no base access objects.</returns>
        internal static string GetSimaticStorageTreeKey(ISimaticStorage ident)
        {
            // A null ident, a null access array or an empty access array gives a null key. Callers
            // treat null as meaning there is no key.
            if ((ident == null) || (ident.BaseAccessObjects == null) || (ident.BaseAccessObjects.Length == 0))
            {
                return null;
            }

            IList<string> symbols = new List<string>();
            foreach (var access in ident.BaseAccessObjects )
            {
                // The key is built only from the names of the base accesses, in array order.
                symbols.Add(access.Name);
            }

            return GetSimaticStorageTreeKey(symbols);
        }

        /// <summary>
        /// Gets the name of the simatic storage tree key.
        /// </summary>
        /// <param name="strings">The strings.</param>
        /// <param name="specialCharacterDetection">flag to turn wether the stringbuilder should search for special
        /// character and adds " accordingly or not</param>
        /// <returns>The key, or null if there are no strings.</returns>
        internal static string GetSimaticStorageTreeKey(IEnumerable<string> strings, bool specialCharacterDetection = true)
        {
            if (strings == null)
            {
                return null;
            }

            StringBuilder keyBuilder = new StringBuilder();
            foreach (string symbol in strings)
            {
                if (specialCharacterDetection)
                {
                    // A symbol containing special characters is wrapped in double quotes, so a dot
                    // inside a name cannot be mistaken for the separator. For example, the parts
                    // a.b and c give "a.b".c.
                    keyBuilder.Append((Siemens.Welrator.PlcLanguages.BlockLogic.StringUtils.HasSpecialCharacter(symbol)) ? "\"" + symbol + "\"" : symbol);
                }
                else
                {
                    keyBuilder.Append(symbol);
                }

                // A dot follows every symbol, including the last one. That trailing dot is removed
                // after the loop.
                keyBuilder.Append(".");
            }

            // cast StringBuilder to Value  , delete last "." and turn to lower case
            // because Access Manager never gives back the symbol. it gives back "Live Editing submit"
            // but not "Live Editing Submit"
            string value = keyBuilder.ToString().ToLower(CultureInfo.InvariantCulture);

            // An empty sequence produces an empty string, and that gives a null key. This check
            // also stops the Substring below from being called with a length of -1.
            if (value.Length == 0)
            {
                return null;
            }

            // This drops the trailing dot. For example, "db1.x." becomes "db1.x".
            value = value.Substring(0, value.Length - 1);
            return value;
        }
    }
}
