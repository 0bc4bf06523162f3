/*
 * Replaces document-handle browsables with a PlcDocumentWrapper when an object is browsed. The
 * replacement happens only when migration mode is off and the input's type name exactly matches
 * the document model type; in every other case the provider declines and returns false.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Openness.Mapper;
using Siemens.Automation.Openness.State;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
    /// <summary>
    /// Provides the document browsable wrapper
    /// </summary>
    internal class PlcDocumentBrowsableProvider : IBrowsableProvider
    {
        /// <summary>
        /// Lazy, so the engineering state is resolved only on the first TryGetBrowsable call.
        /// </summary>
        private readonly Lazy<IEngineeringState> m_EngineeringState;
        private const string s_DocumentModelType = @"Siemens.Welrator.Lang.Model.Documents.DocumentHandleData";

        public PlcDocumentBrowsableProvider(Lazy<IEngineeringState> engineeringState)
        {
            if (engineeringState == null)
            {
                throw new ArgumentNullException("engineeringState");
            }

            m_EngineeringState = engineeringState;
        }

        bool IBrowsableProvider.TryGetBrowsable(IBrowsable inputBrowsable, IBrowsableTypeInfo browsableTypeInfo, string browsableTypeHint, out IBrowsable browsable)
        {
            browsable = null;

            // Do not provide this special kind of browsable wrapper in migration mode
            if (m_EngineeringState.Value.MigrationMode)
            {
                return false;
            }

            // This check runs after the migration check, so in migration mode a null input returns
            // false instead of throwing.
            if (inputBrowsable == null)
            {
                throw new ArgumentNullException("inputBrowsable", "inputBrowsable must not be null");
            }

            // An exact, case-sensitive comparison against the full model type name.
            if (inputBrowsable.GetBrowsableType().TypeName != s_DocumentModelType)
            {
                return false;
            }

            browsable = new PlcDocumentWrapper(inputBrowsable);
            return true;
        }
    }
}
