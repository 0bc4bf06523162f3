using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    /// <summary>
    /// Represents the information of a <see cref="IFLDCall"/>.
    /// </summary>
    /// <seealso cref="ICallExpandDiAction" />
    /// <seealso cref="ICallStore" />
    internal class CallStore : ICallExpandDiAction, ICallStore
    {
        #region Private members

        private readonly IDictionary<LanguageElement, int> m_ActualParametersToWireUids = new Dictionary<LanguageElement, int>();
        private readonly IDictionary<LanguageElement, int> m_FormalParametersToWireUids = new Dictionary<LanguageElement, int>();
        private readonly IDictionary<LanguageElement, Action<IDebugOperand, IDebugOperand>> m_LeafActions =
            new Dictionary<LanguageElement, Action<IDebugOperand, IDebugOperand>>();
        private readonly ICollection<LanguageElement> m_DisabledEnos = new HashSet<LanguageElement>();
        private readonly ICollection<LanguageElement> m_DisabledEns = new HashSet<LanguageElement>();
        #endregion

        #region Public methods

        /// <summary>
        /// The method stores the leaf actions of <see cref="IFLDCall"/>.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="leafActions">The leaf actions.</param >
        public void StoreLeafActions(int compileUnitId, IDictionary<int, Action<IDebugOperand, IDebugOperand>> leafActions)
        {
            foreach (KeyValuePair<int, Action<IDebugOperand, IDebugOperand>> leafAction in leafActions)
            {
                // Add throws on a duplicate key, so leaf actions must be stored only once per
                // compile unit and uid.
                m_LeafActions.Add(new LanguageElement(compileUnitId, leafAction.Key), leafAction.Value);
            }
        }

        /// <summary>
        /// The method stores the <see cref="IFLDPartConnection"/> of a call parameter.
        /// </summary>
        /// <param name="callParameterConnection">The call parameter connection.</param>
        [SuppressMessage("Design", "CA1062: Validate arguments of public methods")]
        public void StoreCallParameter(IFLDPartConnection callParameterConnection)
        {
            IFLDReference reference = callParameterConnection.Wire.PlusGeneratorWireData().Reference;
            int compileUnitId = callParameterConnection.Net.Dependency.CompileUnit.RefID;

            // This should not happen by default. When a call has only direct mapped parameters (no actual parameter)
            // and all output parameters are open, it may happen in rare cases that there is no reference on an output wire.
            // In this case there is no need for a debug info.
            if (reference == null)
            {
                return;
            }

            // A reference with an operand is an actual parameter and is overwritten on repeat; one
            // without is a formal parameter, and Add throws on a duplicate.
            if (reference.Operand != null)
            {
                m_ActualParametersToWireUids[new LanguageElement(compileUnitId, reference.UId)] = callParameterConnection.Wire.UId;
            }
            else
            {
                m_FormalParametersToWireUids.Add(new LanguageElement(compileUnitId, reference.UId), callParameterConnection.Wire.UId);
            }
        }

        /// <summary>
        /// The method stores the DI action information of all disabled ENOs in the calls.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="callInfoUid">The call information uid.</param>
        public void StoreDisabledEno(int compileUnitId, int callInfoUid)
        {
            m_DisabledEnos.Add(new LanguageElement(compileUnitId, callInfoUid));
        }

        /// <summary>
        /// The method stores the DI action information of all disabled ENs in the calls.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="callInfoUid">The call information uid.</param>
        public void StoreDisabledEn(int compileUnitId, int callInfoUid)
        {
            m_DisabledEns.Add(new LanguageElement(compileUnitId, callInfoUid));
        }

        /// <summary>
        /// The Method register an CopyIn instance.
        /// </summary>
        /// <param name="parameters">The DI action parameter of the CopyIn instance.</param>
        void ICallExpandDiAction.OnCopyIn(CallParameterExpandDiActionParams parameters)
        {
            AttachActualParameterWire(parameters);
        }

        /// <summary>
        /// The method register an CopyOut instance.
        /// </summary>
        /// <param name="parameters">The DI action parameter of the CopyOut instance.</param>
        void ICallExpandDiAction.OnCopyOut(CallParameterExpandDiActionParams parameters)
        {
            AttachActualParameterWire(parameters);
        }

        /// <summary>
        /// The method returns only true if the call expand generator has registered an disabled ENO for a type and a uid.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="callInfoUid">The call information uid.</param>
        /// <returns>
        /// True if the call expand generator has registered an disabled ENO for the type and uid.
        /// Otherwise false.
        /// </returns>
        bool ICallExpandDiAction.HasDisabledEno(int compileUnitId, int callInfoUid)
        {
            return m_DisabledEnos.Contains(new LanguageElement(compileUnitId, callInfoUid));
        }

        /// <summary>
        /// The method returns only true if the call expand generator has registered an disabled EN for a type and a uid.
        /// </summary>
        /// <param name="compileUnitId">The compile unit identifier.</param>
        /// <param name="callInfoUid">The call information uid.</param>
        /// <returns>
        /// True if the call expand generator has registered an disabled EN for the type and uid.
        /// Otherwise false.
        /// </returns>
        bool ICallExpandDiAction.HasDisabledEn(int compileUnitId, int callInfoUid)
        {
            return m_DisabledEns.Contains(new LanguageElement(compileUnitId, callInfoUid));
        }
        #endregion

        #region Private helper methods

        private void AttachActualParameterWire(
            CallParameterExpandDiActionParams parameters)
        {
            LanguageElement languageElement = new LanguageElement(
                parameters.CompileUnitId,
                parameters.ParameterUid);

            // Get the wire uid attached to the given parameter uid.
            int wireUid;
            // Actual parameters take priority over formal parameters for the same element; a
            // parameter found in neither map gets no debug info.
            if (!m_ActualParametersToWireUids.TryGetValue(languageElement, out wireUid))
            {
                if (!m_FormalParametersToWireUids.TryGetValue(languageElement, out wireUid))
                {
                    return;
                }
            }

            // Check for a leaf action for this parameter UID.
            Action<IDebugOperand, IDebugOperand> leafAction;
            // When a leaf action exists, the wire uid found above is not used, and the action
            // receives the same calculated value twice.
            if (m_LeafActions.TryGetValue(languageElement, out leafAction))
            {
                // Issue a leaf action. Instead of implicit type conversion of return
                // value, use a debug operand backed by a calculated operand.
                // In case of implicit type conversion the debug value will be attached to the call which
                // will look like the program executed the conversion.
                leafAction(
                    DebugOperand.NewCalculatedOperand(parameters.DebugValue),
                    DebugOperand.NewCalculatedOperand(parameters.DebugValue));
            }
            else
            {
                // Issue an attach action for the wire linked to this actual parameter.
                parameters.DebugValue.Attach(parameters.CompileUnitId, wireUid, parameters.MonitoringKey, parameters.MonitoringRid);
            }
        }
        #endregion
    }
}
