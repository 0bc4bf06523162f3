/*
 * Turns code-block declarations into build entities. It validates the arguments, then registers
 * one type service for the target and passes it to every entity. For each declaration it adds a
 * body entity followed by an interface entity. The type service is unregistered before the list is
 * returned, even when creating an entity throws.
 */
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider.SemanticTreeBased;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Blocks.DOL.Build.MakeEntityProviders
{
    internal class CodeBlockMakeSourceEntityProvider : AbstractDlc, IDeclarationBasedMakeSourceEntityProvider
    {
        /// <summary>
        /// CodeBlock is the only declaration kind this provider accepts.
        /// </summary>
        private readonly DeclarationKind[] m_SupportedDeclarationKinds =
        {
            DeclarationKind.CodeBlock
        };

        public string OwnerId
        {
            // The full type name identifies this provider as the owner of each entity it creates.
            get { return typeof (CodeBlockMakeSourceEntityProvider).FullName; }
        }

        public IEnumerable<IMakeSourceEntity> GetMakeEntities(IEnumerable<IDeclaration> declarations, ISwTarget target,
            ICompileScope compileScope)
        {
            if (declarations == null)
                throw new ArgumentNullException("declarations");
            if (target == null)
                throw new ArgumentNullException("target");
            if (compileScope == null)
                throw new ArgumentNullException("compileScope");
            // A single unsupported declaration fails the whole call before any entity is created.
            // An empty sequence passes and yields an empty list.
            if (declarations.Any(d => m_SupportedDeclarationKinds.Contains(d.Kind) == false))
                throw new ArgumentException("Unsupported declaration kind");
            IList<IMakeSourceEntity> entities = new List<IMakeSourceEntity>();

            // The cookie is created for the target, and Register yields the service. The finally
            // block ensures Unregister runs whether or not entity creation succeeds.
            INamedValueTypesServiceCookie typeCookie =
                WorkingContext.DlcResolver.Get<INamedValueTypesServiceFactory>().CreateCookie(target);
            try
            {
                INamedValueTypesServiceInternal typeService =
                    (INamedValueTypesServiceInternal) typeCookie.Register();

                foreach (var declaration in declarations)
                {
                    // Two entries are added per declaration, in body-then-interface order, so
                    // three declarations give six entities.
                    entities.Add(new BlockBodyMakeEntity(OwnerId, declaration, target, compileScope, typeService));
                    entities.Add(new BlockInterfaceMakeEntity(OwnerId, declaration, target, compileScope, typeService));
                }
            }
            finally
            {
                typeCookie.Unregister();
            }

            return entities;
        }
    }
}
