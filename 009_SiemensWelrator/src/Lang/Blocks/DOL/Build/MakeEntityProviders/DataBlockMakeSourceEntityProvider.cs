/*
 * Turns data-block declarations into build entities. After the argument checks, it registers one
 * type service for the target and creates exactly one interface entity per declaration; data
 * blocks get no body entity. The service is unregistered in a finally block before the list is
 * returned.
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
    internal class DataBlockMakeSourceEntityProvider : AbstractDlc, IDeclarationBasedMakeSourceEntityProvider
    {
        /// <summary>
        /// DataBlock is the only declaration kind this provider accepts.
        /// </summary>
        private const DeclarationKind c_SupportedDeclarationKind = DeclarationKind.DataBlock;

        public string OwnerId
        {
            // The full type name identifies this provider as the owner of each entity it creates.
            get { return typeof (DataBlockMakeSourceEntityProvider).FullName; }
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
            // Any declaration of another kind rejects the whole call before the cookie is created.
            // The exception message is the parameter name, "declarations". An empty sequence
            // yields an empty list.
            if (declarations.Any(d => d.Kind != c_SupportedDeclarationKind))
                throw new ArgumentException("declarations");
            IList<IMakeSourceEntity> entities = new List<IMakeSourceEntity>();

            // The cookie is created for the target, and Register yields the service shared by all
            // entities. The finally block ensures Unregister runs even if an entity constructor
            // throws.
            INamedValueTypesServiceCookie typeCookie =
                WorkingContext.DlcResolver.Get<INamedValueTypesServiceFactory>().CreateCookie(target);
            try
            {
                INamedValueTypesServiceInternal typeService =
                    (INamedValueTypesServiceInternal) typeCookie.Register();


                foreach (var declaration in declarations)
                {
                    // There is one entity per declaration, so three declarations give three
                    // interface entities.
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
