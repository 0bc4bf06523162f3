using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Online.FOM.Supplements
{
    /// <summary>
    /// Class used to create fsupplment object instances of type <see cref="FolderAccessor"/>
    /// </summary>
    internal class FolderAccessorBuilder : SupplementBuilderBase
    {
        private readonly IFailsafeCoreObjectFactory m_FailsafeCoreObjectFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="FolderAccessorBuilder"/> class.
        /// </summary>
        /// <param name="failsafeCoreObjectFactory">The FOM factory object.</param>
        /// <exception cref="System.ArgumentNullException">Throws if any argument is null.</exception>
        public FolderAccessorBuilder(IFailsafeCoreObjectFactory failsafeCoreObjectFactory)
        {
            m_FailsafeCoreObjectFactory = failsafeCoreObjectFactory ?? throw new ArgumentNullException("failsafeCoreObjectFactory");
        }

        /// <inheritdoc />
        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IFolderAccessor) }; }
        }

        /// <inheritdoc />
        protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
        {
            if (fobject == null)
            {
                throw new ArgumentNullException("fobject");
            }

            var folderFObject = fobject as IFolder;
            // The cast is done with as and checked with is, so folderFObject is non-null whenever
            // construction is reached.
            if (!(fobject is IFolder))
            {
                throw new FomFailsafeObjectCreationException(
                    String.Format("Failed to build a FailsafeInfoAccessor FOM object because the given object is not of type FailsafeInfo"));
            }

            // The accessor copies the folder's name at construction, so a builder call fixes the
            // name used for later lookups.
            return new FolderAccessor(folderFObject, m_FailsafeCoreObjectFactory);
        }
    }
}
