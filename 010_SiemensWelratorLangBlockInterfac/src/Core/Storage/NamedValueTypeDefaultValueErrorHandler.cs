using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The named value type default value error handler.
    /// </summary>
    internal class NamedValueTypeDefaultValueErrorHandler : INamedValueTypeDefaultValueErrorHandler
    {
        /// <summary>
        /// Gets the default value error for <see cref="DefaultValueInfo"/>.
        /// </summary>
        /// <param name="newDefaultValue">The new default value.</param>
        /// <returns>
        /// The <see cref="CompilerMessage"/>.
        /// </returns>
        public Siemens.Welrator.Lang.BlockInterface.Common.CompilerMessage GetValueError(DefaultValueInfo newDefaultValue)
        {
            // The first failing rule wins: a value that is not a named value is reported before
            // any numeric mismatch.
            string errorId = null;
            if (!newDefaultValue.IsNamedValue)
            {
                errorId = "MsgValueIsNoNamedValue";
            }
            else if (!newDefaultValue.IsValidNumericValue)
            {
                errorId = "MsgInitialConstantTypeMismatch";
            }

            if (null == errorId)
            {
                // Null means there is no error, and callers treat it that way.
                return null;
            }

            // The symbolic value is the only message argument, so the message shows the text as
            // the user typed it.
            return Common.CompilerErrorFactory.CreateValueError(errorId, new[] { newDefaultValue.SymbolicValue });
        }

        /// <summary>
        /// Sets the default value errors.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <param name="member">The member.</param>
        /// <param name="error">The error.</param>
        public void SetDefaultValueErrors(IDeclaration declaration, PB.IMember member, Common.CompilerMessage error)
        {
            // An error is stored only when no display value is set or the display value equals the
            // default, so a differing display value keeps the default value free of errors.
            if (member.DisplayValue == null || member.DisplayValue.Equals(member.DefaultValue))
            {
                declaration.SetError(member.MemberID, PB.MemberProperty.DefaultValue, error);
            }
        }

        /// <summary>
        /// Resets the default value errors.
        /// </summary>
        /// <param name="line">The line.</param>
        public void ResetDefaultValueErrors(IXmlPartLine line)
        {
            // Clears every DefaultValue error of this member, whichever check set it.
            line.Declaration.ErrorStore.RemoveAll(line.MemberID, PB.MemberProperty.DefaultValue);
        }

        /// <summary>
        /// Private so that the static Instance is the only instance.
        /// </summary>
        private NamedValueTypeDefaultValueErrorHandler()
        {
        }

        /// <summary>
        /// The instance.
        /// </summary>
        public static NamedValueTypeDefaultValueErrorHandler Instance = new NamedValueTypeDefaultValueErrorHandler();
    }
}
