namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util
{
    using System;
    using System.Linq;

    using Lang.BlockInterface.DOLExternal;
    using Lang.IdentManager.DOLExternal.Factory;
    using Lang.IdentManager.DOLExternal.Ident;
    using Lang.IdentManager.DOLInternal.Workflow;
    using Lang.Types.DOLExternal.TypeSystem;
    using Lang.Blocks.DOLInternal.Utilities;

    using PlcLanguages.BlockLogic.Compiler;
    using PlcLanguages.BlockLogic.Compiler.Util.Extensions;

    /// <summary>
    /// Provides extension methods for the <see cref="IIdentFactory"/> interface.
    /// </summary>
    internal sealed class IdentFactoryExtensionsAdapter : IIdentFactoryExtensions
    {
        /// <summary>
        /// The ident factory.
        /// </summary>
        private readonly IIdentFactory m_IdentFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentFactoryExtensionsAdapter" /> class.
        /// </summary>
        /// <param name="identFactory">The ident factory.</param>
        /// <exception cref="ArgumentNullException">Is thrown if <paramref name="identFactory"/> is null.</exception>
        public IdentFactoryExtensionsAdapter(IIdentFactory identFactory)
        {
            // Every method except the two access checks passes this factory on, so it is required
            // up front.
            if (identFactory == null)
            {
                throw new ArgumentNullException(nameof(identFactory));
            }

            m_IdentFactory = identFactory;
        }

        /// <summary>
        /// Creates the native ident from parameter area.
        /// </summary>
        /// <param name="parameterArea">The parameter area.</param>
        /// <returns>The native ident.</returns>
        public INativeIdent CreateNativeIdentFromParameterArea(ParameterArea parameterArea)
        {
            return IdentFactoryExtensions.CreateNativeIdentFromParameterArea(m_IdentFactory, parameterArea);
        }

        /// <summary>
        /// Gets the ident to first <code>REF _TO</code> part from the given <see cref="ISimaticStorage"/>.
        /// </summary>
        /// <param name="simStorIdent">The simulative storage ident.</param>
        /// <returns>The ident corresponding to the <code>REF_TO</code> from the given ident.</returns>
        public IIdent GetIdentToFirstREF_TO(ISimaticStorage simStorIdent)
        {
            return IdentFactoryExtensions.GetIdentToFirstREF_TO(m_IdentFactory, simStorIdent);
        }

        /// <summary>
        /// Gets a member access temporary <see cref="ISimaticStorage"/>.
        /// </summary>
        /// <param name="simStorIdent">The simulative storage ident.</param>
        /// <param name="memberName">The name of the member.</param>
        /// <param name="indexArray">The index array.</param>
        /// <returns>The member access ident.</returns>
        public ISimaticStorage GetTempMemberAccess(ISimaticStorage simStorIdent, string memberName, int[] indexArray)
        {
            // A null storage ident passes a null ident manager on instead of throwing here.
            return IdentFactoryExtensions.GetTempMemberAccess(
                m_IdentFactory,
                (IIdentManager)simStorIdent?.IdentManager,
                simStorIdent,
                memberName,
                indexArray);
        }

        /// <summary>
        /// Gets the temporary parent ident.
        /// </summary>
        /// <param name="simStorIdent">The simulative storage ident.</param>
        /// <returns>The temporary parent ident.</returns>
        public IIdent GetTempParentIdent(ISimaticStorage simStorIdent)
        {
            return IdentFactoryExtensions.GetTempParentIdent(m_IdentFactory, simStorIdent);
        }

        /// <summary>
        /// Determines whether the specified interface access is a FB parameter access or static access.
        /// </summary>
        /// <param name="interfaceAccess">The interface access.</param>
        /// <returns>
        ///   <c>true</c> if the specified interface access is FB parameter access or static access; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFBParaStatAccess(IInterfaceAccess interfaceAccess)
        {
            // These two checks do not use the ident factory; they only pass the interface access
            // on.
            return IdentFactoryExtensions.IsFBParaStatAccess(interfaceAccess);
        }

        /// <summary>
        /// Determines whether the specified interface access is a FC parameter access.
        /// </summary>
        /// <param name="interfaceAccess">The interface access.</param>
        /// <returns>
        ///   <c>true</c> if the specified interface access is FC parameter access; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFCParaAccess(IInterfaceAccess interfaceAccess)
        {
            return IdentFactoryExtensions.IsFCParaAccess(interfaceAccess);
        }
    }
}
