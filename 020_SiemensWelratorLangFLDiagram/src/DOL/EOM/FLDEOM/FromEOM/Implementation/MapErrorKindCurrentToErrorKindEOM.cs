namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;

    /// <summary>
    /// Class responsible for mapping the given "ErrorKind" enum value to the appropriate "ErrorKindEOM".
    /// </summary>
    internal static class MapErrorKindCurrentToErrorKindEOM
    {
        #region - Fields -

        /// <summary>
        /// For performance reasons a temporary dictionary object is used. 
        /// </summary>
        private static IDictionary<ErrorKind, ErrorKindEOM> m_ErrorKindCurrentToErrorKindEOM;
        #endregion

        #region - Constructor -

        /// <summary>
        /// Static constructor.
        /// </summary>
        static MapErrorKindCurrentToErrorKindEOM()
        {
            InitErrorKindCurrentToErrorKindEOMDictionary();
        }

        #endregion

        #region - Private Methods -

        /// <summary>
        /// Inits the error kind current to error kind EOM dictionary.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The value of '{0}' does not exist at the '{1}' enum, but it has to.</exception>
        private static void InitErrorKindCurrentToErrorKindEOMDictionary()
        {
            var allErrorKindEomNames = Enum.GetNames(typeof(ErrorKindEOM));
            // Undef is the one EOM value left out of the map, so the capacity is the name count
            // minus one.
            m_ErrorKindCurrentToErrorKindEOM = new Dictionary<ErrorKind, ErrorKindEOM>(allErrorKindEomNames.Length - 1);

            foreach (var errorName in allErrorKindEomNames)
            {
                var errorKindEOM = ((ErrorKindEOM)Enum.Parse(typeof(ErrorKindEOM), errorName));
                if (errorKindEOM != ErrorKindEOM.Undef)
                {
                    // Values are matched by name, so every EOM error kind except Undef must have a
                    // member of the same name in ErrorKind, or the type initializer fails.
                    if (Enum.TryParse(errorName, out ErrorKind errorKindCurrent) == false)
                    {
                        // An exception in the static constructor makes every later use of this
                        // class throw TypeInitializationException.
                        throw new InvalidOperationException(string.Format("The value of '{0}' does not exist at the '{1}' enum, but it has to.", errorName, typeof(ErrorKind)));
                    }
                    m_ErrorKindCurrentToErrorKindEOM.Add(errorKindCurrent, errorKindEOM);
                }
            }
        }
        #endregion

        #region - Public Methods -

        /// <summary>
        /// Gets the new error kind by the mapped old one.
        /// </summary>
        /// <param name="oldErrorKind">Old error kind.</param>
        /// <returns>The new error kind EOM.</returns>
        public static ErrorKindEOM GetErrorKind(ErrorKind oldErrorKind)
        {
            if (m_ErrorKindCurrentToErrorKindEOM.TryGetValue(oldErrorKind, out ErrorKindEOM errorKindEOM) == false)
            {
                // ErrorKind values with no EOM counterpart of the same name map to Undef instead
                // of throwing.
                errorKindEOM = ErrorKindEOM.Undef;
            }

            return errorKindEOM;
        }

        #endregion
    }
}
