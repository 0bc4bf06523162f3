using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.ProjectOptions
{
    /// <summary>
    /// Implements a <see cref="IProjectOption{T}"/>.
    /// </summary>
    internal class ProjectOption<T> : IProjectOption<T>
    {
        /// <summary>
        /// Creates a <see cref="ProjectOption{T}"/>.
        /// Requires a valid <see cref="IProjectOptionAccess{T}"/>.
        /// </summary>
        /// <param name="projectOptionAccess"> A valid <see cref="IProjectOptionAccess{T}"/>. </param>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException",
            Justification = "If the collection is an null or missing right-hand side this is meant")]
        public ProjectOption(IProjectOptionAccess<T> projectOptionAccess) => m_ProjectOptionAccess =
            projectOptionAccess ??
            throw new System.ArgumentNullException(nameof(projectOptionAccess));


        #region Implementation of IProjectOption<T>

        /// <inheritdoc />
        public string Name => m_ProjectOptionAccess.Name;

        /// <inheritdoc />
        public System.Type Type => m_ProjectOptionAccess.Type;


        /// <inheritdoc />
        public void SetValue(T value) => m_ProjectOptionAccess.SetValue(value);


        /// <inheritdoc />
        public T GetValue() => m_ProjectOptionAccess.GetValue();


        /// <inheritdoc />
        public bool IsReadOnly() => m_ProjectOptionAccess.IsReadOnly();

        #endregion


        /// <summary>
        /// Contains the valid <see cref="IProjectOptionAccess{T}"/>.
        /// </summary>
        private readonly IProjectOptionAccess<T> m_ProjectOptionAccess;
    }
}
