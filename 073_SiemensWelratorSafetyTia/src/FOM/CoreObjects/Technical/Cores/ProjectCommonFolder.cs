using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Safety.Flx.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>The ProjectCommonFolder class.</summary>
    internal class ProjectCommonFolder : Folder, IProjectCommonFolder
    {
        /// <summary>Initializes a new instance of the ProjectCommonFolder class.</summary>
        /// <param name="coreObject">The corresponding core object.</param>
        /// <param name="failsafeObjectFactory">Factory instance to create failsafe objects related to the fail-safe technical core objects.</param>
        /// <param name="fomTechnicalCoreObjectsBlFactory">Factory instance to create technical objects related to the fail-safe technical core objects.</param>
        public ProjectCommonFolder(
            ICoreObject coreObject,
            IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(
                coreObject,
                failsafeObjectFactory,
                fomTechnicalCoreObjectsBlFactory,
                FailsafeProgramFolderType.Common)
        {
        }

        /// <summary>Gets a value indicating whether the project common folder contains an instruction profile.</summary>
        /// <value> true if this object has instruction profile, false if not. </value>
        public bool HasInstructionProfile
        {
            // Each read queries the core object again and nothing is cached, so the value always
            // follows the folder's current links.
            get
            {
                // The answer comes from the folder-to-instruction-profile relation, queried with
                // WithSubstitutions. The result is negated, so any linked object makes this true,
                // and a null or empty result makes it false.
                using (var linkedObjects = CoreObject.GetLinkedObjects(
                            InstructionProfileData.InRelations.FolderData2InstructionProfileData,
                            GetLinkedObjectsFlags.WithSubstitutions))
                {
                    return !linkedObjects.IsNullOrEmpty();
                }
            }
        }
    }
}
