namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    using System.Collections.Generic;

    /// <summary>
    /// A class that provides names and values of global constants that are made available by Siemens Safety for usage for Plain Signature calculation purposes.
    /// </summary>
    /// <remarks>
    /// This class exists to workaround some insufficiencies of the read support of the Elrevia road, to avoid expanding its scope to MultiInstances, Software Block Parameters and block invocation.
    /// The usage of constants written in Constant blocks in the Elrevia source code beyond this class are NOT supported.
    /// </remarks>
    internal static class DebugInfoForPlainCodedConstants
    {
        /// <summary>
        /// Default identifier value that is used in case an identifier name can not be provided. 
        /// </summary>
        public const string Unknown = "!!UNKNOWN!!";

        /// <summary>
        /// Returns the string representation of the identifier for the given Pg47 id.
        /// </summary>
        /// <param name="id">The Pg47 id of an identifier that's represented by an instance of <see cref="Siemens.Welrator.Safety.Interface.Common.Idents.IGlobalConstantIdentWrapper"/>.</param>
        /// <returns>Either the name of the identifier; else Unknown.</returns>
        public static string GetIdentifierNameFor(uint id) 
        {
            string result;

            // Ids not in the table produce Unknown, so the result is never null.
            if (!s_ConstantNames.TryGetValue(id, out result))
            {
                result = Unknown;
            }

            return result;
        }

        /// <summary>
        /// A fixed, read-only lookup table. Any id missing from it, including 0, resolves to
        /// Unknown.
        /// </summary>
        private static readonly IDictionary<uint, string> s_ConstantNames = new Dictionary<uint, string>()
            {
                { 0x03, "M_REC" },
                { 0x05, "F_CTRL_1" },
                { 0x07, "M_SEND" },
                { 0x0B, "MainSafety" },
                { 0x0D, "MainSafety_C" },
                { 0x11, "F_CTRL_2" },
                { 0x13, "F_CTRL_D" },
            };
    }
}
