using System;

namespace Siemens.Welrator.Safety.Utilities.BusinessLogic
{
    /// <summary>
    /// Utilities for user password know how protection
    /// </summary>
    public static class UserKhpUtilities
    {
        /// <summary>
        /// Separator used to split block name and password (user know how protection specific)
        /// </summary>
        private const string KHPSeparator = "_$KHP$_";

        /// <summary>
        /// Checks if a block is a special KHP (user password know how protected) block
        /// </summary>
        /// <param name="blockName">Name of the block to check</param>
        /// <returns>True if block name contains the special user password block name suffix</returns>
        public static bool IsSpecialKhpProtectedUserBlock(string blockName)
        {
            // The separator match here is case-sensitive, unlike the lookup in
            // ExtractUserPassword.
            if (blockName == null)
            {
                throw new ArgumentNullException("blockName");
            }

            return blockName.Contains(KHPSeparator);
        }

        /// <summary>
        /// Extracts user password from a user block name starting with the user defined password character sequence
        /// </summary>
        /// <param name="blockName">Name of the block to extract user password from</param>
        /// <returns>Password in user password defined format</returns>
        public static string ExtractUserPassword(string blockName)
        {
            if (blockName == null)
            {
                throw new ArgumentNullException("blockName");
            }

            // Returns everything after the first separator, found ignoring case. With no
            // separator, IndexOf yields -1, so the result starts at index 6 (-1 + 7) of the name.
            return blockName.Substring(blockName.IndexOf(KHPSeparator, StringComparison.InvariantCultureIgnoreCase) + KHPSeparator.Length);
        }
    }
}
