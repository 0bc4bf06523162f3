/*
 * Lists the children of a program blocks folder for cross-reference browsing by joining two
 * sources. A target-folder content provider, built once in the constructor for the
 * PlcProgramBlocks object type, supplies the folder's regular items, and an
 * InstructionProxyEnumerator over the same container supplies instruction proxies; GetElements
 * merges both into one sequence.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
    [XRefObjectTypeMapping("ProgramBlocksFolder", typeof(SPLXRefObjectType))]
    [BrowsableTypeMapping("Siemens.Automation.DomainModel.FolderData.ProgramBlocksFolder")]
    internal class ProgramBlocksFolder_ContainerResolver : IContainerResolver
    {
        private readonly IQueryableContainerResolver m_Resolver;

        public ProgramBlocksFolder_ContainerResolver()
        {
            // The provider is created once here and shared by every later GetElements call.
            this.m_Resolver = Automation.XRef.ExtensionContract.ContainerLogic.CommonQueryableContainerResolver.CreateTargetFolderContentProvider(SPLXRefObjectType.PlcProgramBlocks);
        }

        #region Implementation of IContainerResolver

        /// <summary>
        /// Method to get all child <see cref="Automation.Basics.Browsing.IBrowsable" /> objects of the provided <see cref="Automation.Basics.Browsing.IBrowsable" />.
        /// </summary>
        /// <param name="containerBrowsable">Browsable object whose children are fetched</param>
        /// <returns>Collection of <see cref="Automation.Basics.Browsing.IBrowsable" /> objects</returns>
        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            InstructionProxyEnumerator instrProxyEnum = new InstructionProxyEnumerator(containerBrowsable);

            // Union drops items that occur in both sequences, using default equality, and is
            // evaluated lazily, so the merge only runs when the caller enumerates the result.
            return ((IContainerResolver)this.m_Resolver).GetElements(containerBrowsable).Union(instrProxyEnum);
        }

        #endregion Implementation of IContainerResolver
    }
}
