using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension
{
    /// <summary>
    /// Creates a extension class for <see cref="IIdent"/>.
    /// </summary>
    internal static class PlusGeneratorIdentExtension
    {
        #region Public methods

        /// <summary>
        /// The extension method creates an <see cref="IReference"/> for an <see cref="IIdent"/>.
        /// </summary>
        /// <param name="ident">The ident for the reference.</param>
        /// <param name="langaugeElementId">The langauge element identifier.</param>
        /// <returns>
        /// The reference.
        /// </returns>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public static IReference ToReference(this IIdent ident, int langaugeElementId)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            // Zero is accepted as a valid id; only negative values are rejected.
            if (langaugeElementId < 0)
            {
                throw new ArgumentException("The LanguageElementId can't be less then 0", "langaugeElementId");
            }

            // The ident is set through the initializer after construction, so the reference is
            // built from the id alone and then bound to the ident.
            return new Reference(langaugeElementId)
            {
                Ident = ident
            };
        }
        #endregion
    }
}
