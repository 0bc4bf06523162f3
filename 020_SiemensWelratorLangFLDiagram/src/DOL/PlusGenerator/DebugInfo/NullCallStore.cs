using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    /// <summary>
    /// Represents a interface for <see cref="CallStore"/> which performe no action.
    /// </summary>
    /// <seealso cref="ICallStore" />
    internal class NullCallStore : ICallStore
    {
        #region Public methods

        /// <summary>
        /// The method stores the leaf actions of <see cref="IFLDCall"/>.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="leafActions">The leaf actions.</param >
        public void StoreLeafActions(int compileUnitId, IDictionary<int, Action<IDebugOperand, IDebugOperand>> leafActions)
        {
        }

        /// <summary>
        /// The method stores the <see cref="IFLDPartConnection"/> of a call parameter.
        /// </summary>
        /// <param name="callParameterConnection">The call parameter connection.</param>
        public void StoreCallParameter(IFLDPartConnection callParameterConnection)
        {
        }

        /// <summary>
        /// The method stores the DI action information of all disabled ENOs in the calls.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="callInfoUid">The call information uid.</param>
        public void StoreDisabledEno(int compileUnitId, int callInfoUid)
        {
        }

        /// <summary>
        /// The method stores the DI action information of all disabled ENs in the calls.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="callInfoUid">The call information uid.</param>
        public void StoreDisabledEn(int compileUnitId, int callInfoUid)
        {
        }
        #endregion
    }
}
