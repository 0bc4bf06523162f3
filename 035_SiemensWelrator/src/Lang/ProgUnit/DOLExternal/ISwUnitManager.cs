using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// Gives services for creation and deletion od <see cref="ISwUnit"/>.
    /// </summary>
    [PublicUse]
    public interface ISwUnitManager : IUnitContainer, ISwUnitBase
    {
        /// <summary>
        /// Create a new <see cref="ISwUnit"/>.
        /// </summary>
        /// <param name="name">The name of the Unit.</param>
        /// <param name="id">The ident of the Unit.</param>
        /// <param name="clientKey">The Client keys of the unit.</param>
        /// <exception cref="System.InvalidOperationException">If the Unit already exist.</exception>
        /// <returns>The <see cref="IUnit"/> object.</returns>
        ISwUnit CreateUnit(string name, int id = 0, IEnumerable<string> clientKey = null);

        /// <summary>
        /// Returns the units, if False the DefaultUnit is at the first element. The DefaultUnit will be not count only the state
        /// is checked.
        /// </summary>
        /// <param name="excludeDefaultUnit">include or exclude the default unit.</param>
        IReadOnlyList<ISwUnit> GetUnits(bool excludeDefaultUnit = false);

        /// <summary>
        /// Find a unit with the given <paramref name="unitName"/>.
        /// </summary>
        /// <param name="unitName">The Name of the Unit.</param>
        /// <exception cref="ArgumentException">If the unitName is <see langword="null"/> or <see cref="String.Empty"/>.</exception>
        /// <exception cref="System.ObjectDisposedException">If CodeUnitManager is disposed.</exception>
        /// <returns>The Unit or <see langword="null"/> if not found.</returns>
        ISwUnit FindUnit(string unitName);

        /// <summary>
        /// Gets the containing Unit if the <paramref name="containedObject"/> is within it.
        /// </summary>
        /// <param name="containedObject">The object which should belong to the Unit.</param>
        /// <returns>The <see cref="ISwUnit"/>.</returns>
        ISwUnit GetContainingUnit(ICoreObject containedObject);

        /// <summary>
        /// Delete the Unit if it exists. WARNING: This operation is a bit expensive because is rebuilds the references.
        /// </summary>
        /// <param name="unitName"> Name of the Unit to be deleted.</param>
        /// <exception cref="ArgumentException">If the unitName is <see langword="null"/> or <see cref="String.Empty"/>.</exception>
        /// <exception cref="System.ObjectDisposedException">If CodeUnitManager is disposed.</exception>
        bool DeleteUnit(string unitName);
    }
}
