using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    /// <summary>
    /// Call wrapper for user blocks.
    /// </summary>
    internal class UserCallIdentWrapper : CallIdentWrapper, IUserCallIdentWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCallIdentWrapper" /> class, which
        /// represents a block call (FC/FB, instance based calls).
        /// </summary>
        /// <param name="block">The callBlock.</param>
        public UserCallIdentWrapper(IOfflineBlockBase block)
            : base(block)
        {
        }

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        /// <value>The name of the variable.</value>
        public override string VariableName => this.BlockName;
    }
}
