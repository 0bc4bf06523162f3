/*
 * Provides change detection for reference operand idents as a shared singleton. It adds no
 * comparison of its own, so differences are reported only by the inherited operand checks (type
 * RId, type name, bit size, data type reference) and the ident-level checks beneath them.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Synchronize.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    internal class ReferenceBlSynchronizer_V15 : OperandBlSynchronizer_V15
    {
        #region Construction

        /// <summary>
        ///     Constructor.
        /// </summary>
        protected ReferenceBlSynchronizer_V15()
        {
        }

        #endregion Construction

        #region ISingleton Member

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly ReferenceBlSynchronizer_V15 Instance = new ReferenceBlSynchronizer_V15();

        #endregion ISingleton Member
    }
}
