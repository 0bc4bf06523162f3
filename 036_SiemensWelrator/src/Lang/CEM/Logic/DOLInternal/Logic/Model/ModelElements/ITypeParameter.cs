using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model.ModelElements
{
    /// <summary>
    /// Enumeration of possible positions in TypeParameter context.
    /// </summary>
    public enum TemplateParameterPosition
    {
        /// <summary>
        /// Group source or destination independent.
        /// This value will be not valid context for ITypeParameter.
        /// </summary>
        None,

        /// <summary>
        /// TypeParameter with TypeClass-Source context.
        /// </summary>
        Source,

        /// <summary>
        /// TypeParameter with TypeClass-Destination context.
        /// </summary>
        Destination,
    }

    /// <summary>
    /// Interface which is part of every item of <see cref="TypeParameterGroupSource"/> and <see cref="TypeParameterGroupDestination"/> pin lists of a <see cref="IGenericBlockFunction"/>.
    /// </summary>
    public interface ITypeParameter
    {
        /// <summary>
        /// The TypeClass value of this type parameter.
        /// </summary>
        TypeClass Value { get; }

        /// <summary>
        /// The predefined template which declares digital/analog constraints for TypeClass and possible values.
        /// </summary>
        TypeParameterTemplate Template { get; }
    }
}
