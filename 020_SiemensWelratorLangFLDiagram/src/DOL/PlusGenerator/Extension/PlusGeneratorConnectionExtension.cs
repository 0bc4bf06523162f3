using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension
{
    /// <summary>
    /// Creates a extension class for <see cref="IFLDPartConnection"/>.
    /// </summary>
    internal static class PlusGeneratorConnectionExtension
    {
        #region Public methods

        /// <summary>
        /// The extension method for easy access.
        /// </summary>
        /// <param name="connection">The wire.</param>
        /// <returns>
        /// The <see cref="IPlusGeneratorConnectionData"/> of the <see cref="IFLDPartConnection"/>.
        /// </returns>
        public static IPlusGeneratorConnectionData PlusGeneratorConnectionData(this IFLDPartConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // ClientData is cast without a check, so it must already hold an
            // IPlusGeneratorConnectionData; any other object makes this throw
            // InvalidCastException, and a null ClientData comes back as null.
            return (IPlusGeneratorConnectionData)connection.ClientData;
        }

        /// <summary>
        /// The extension method returns the uid of the <see cref="IFLDReference"/> or the connection if there is no reference.
        /// </summary>
        /// <param name="connection">The wire.</param>
        /// <returns>
        /// The uid of the <see cref="IFLDReference"/> or the connection if there is no reference.
        /// </returns>
        public static int GetLanguageElementId(this IFLDPartConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // An open pin has no wire, so the null-conditional makes a missing wire behave exactly
            // like a wire without a reference.
            IFLDReference reference = connection.Wire?.GetReference();

            // Without a reference the id of the part that owns the pin is used, not the id of the
            // wire, so every open pin of one part shares the same id.
            return reference == null ? connection.Part.UId : reference.UId;
        }

        /// <summary>
        /// Creates a new implicit convert helper for the connection.
        /// </summary>
        /// <param name="con">The connection.</param>
        /// <param name="frag">The current plus fragment.</param>
        /// <param name="destType">The type info of the convert destination.</param>
        /// <returns>The new implicit convert helper.</returns>
        public static IImplicitConvertHelper GetNewImplicitConvertHelper(this IFLDPartConnection con, IFLDPlusFragment frag, TypeClass destType)
        {
            // The temp ident provider is passed as a factory delegate, so a provider is created
            // only when the convert helper asks for one rather than on every call.
            return con.Net.Dependency.TypeConverterFactory.GetNewImplicitConvertHelper(frag.GetNewConvertHelperBaseDependency(
                () => con.Net.TempIdentContainer.GetNewCompilerTempIdentProvider(UseVirtualNatives.Enabled),
                con.Net.Dependency.CompilerUtility,
                con.Net.Dependency.InstructionInfoManager), frag.Compiler, destType);
        }

        /// <summary>
        /// The extension method returns the <see cref="CalculationFlags"/> of the <see cref="IFLDPartConnection.Negated"/>.
        /// </summary>
        /// <param name="con">The <see cref="IFLDPartConnection"/>.</param>
        /// <returns>
        /// The <see cref="CalculationFlags"/> of the <see cref="IFLDPartConnection.Negated"/>.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static CalculationFlags GetCalculationFlags(this IFLDPartConnection con)
        {
            // Only the Negated flag is ever produced here; a pin that is not negated yields None,
            // never a combination of flags.
            return con.Negated ? CalculationFlags.Negated : CalculationFlags.None;
        }

        #endregion
    }
}
