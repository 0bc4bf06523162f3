/*
 * Base for device wrappers that expose identity strings, type information and folders found under
 * a core object. Type information and the software unit facade are created by the injected factory
 * on first use and then kept for the life of the instance. The three folder helpers read the
 * folders linked to a parent and let the factory try to wrap each one as T. GetSpecificFolder
 * throws when no folder matches, while TryGetSpecificFolder and HasSpecificFolder report the
 * outcome as a bool. Most members call CheckForIsValid before touching the core object.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal abstract class ProgrammableDevice : FailsafeObjectBase
    {
        public string ObjectId
        {
            get
            {
                CheckForIsValid();
                return CoreObject.Id.ToString();
            }
        }
        public string UniqueId
        {
            get
            {
                CheckForIsValid();
                // The result joins the object id and the persistence id with an at sign, so an
                // object id 12 in persistence 3 gives "12@3".
                return ObjectId + "@" + CoreObject.Persistence.Id.ToString();
            }
        }
        protected IFomTechnicalCoreObjectsBlFactory FomTechnicalCoreObjectsBlFactory { get; }
        protected ProgrammableDevice(ICoreObject coreObject,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            IFailsafeObjectFactory failsafeObjectFactory)
            : base(coreObject, failsafeObjectFactory)
        {
            // These checks run only after the base constructor has already received coreObject and
            // failsafeObjectFactory.
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            if (fomTechnicalCoreObjectsBlFactory == null)
                throw new ArgumentNullException("fomTechnicalCoreObjectsBlFactory");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");

            FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
        }

        public ITypeInformation TypeInformation
        {
            get
            {
                CheckForIsValid();
                // Once created, the type information is reused on later reads and is not created
                // again.
                return m_CpuTypeInformation
                       ?? (m_CpuTypeInformation = FomTechnicalCoreObjectsBlFactory.CreateCpuTypeInformation(CoreObject));
            }
        }

        public string TargetFamily
        {
            get
            {
                CheckForIsValid();
                return TypeInformation.TargetFamily;
            }
        }

        public IProgramFolder ProgamBlockFolder
        {
            get
            {
                // The program folder is searched under the facade's safety program host and throws
                // when it has none; TryGetProgramFolder returns null in that case instead.
                return GetSpecificFolder<IProgramFolder>(SwUnitFacade.GetFProgramHost());
            }
        }

        public IUserDataTypeFolder UserDataTypeFolder
        {
            get
            {
                IUserDataTypeFolder userdatatypefolder;
                // The bool result is ignored, so the property returns null when the host has no
                // user data type folder.
                TryGetSpecificFolder(SwUnitFacade.GetFProgramHost(), out userdatatypefolder);
                return userdatatypefolder;
            }
        }

        public IProgramFolder TryGetProgramFolder
        {
            get
            {
                IProgramFolder programblockfolder;
                TryGetSpecificFolder(SwUnitFacade.GetFProgramHost(), out programblockfolder);
                return programblockfolder;
            }
        }

        public IProjectCommonFolder ProjectCommonFolder
        {
            get
            {
                // The project common folder is searched under the environment taken from the core
                // attributes, not under the program host.
                return GetSpecificFolder<IProjectCommonFolder>(CoreObject.GetCoreAttributes(true).Environment);
            }
        }

        protected T GetSpecificFolder<T>(ICoreObject parent) where T : class, IFolder
        {
            CheckForIsValid();
            // The linked object collection is disposed when the block ends, after it has been
            // copied to an array for the factory.
            using (var coreObjectCollection = parent.GetLinkedObjects(FolderParentData.Folders))
            {
                // SingleOrDefault returns null when no linked folder wraps as T but throws
                // InvalidOperationException when two or more do; the same holds in the two helpers
                // below.
                var specificFolder = FailsafeObjectFactory.TryCreateList<T>(coreObjectCollection.ToArray()).SingleOrDefault();
                if (specificFolder == null)
                {
                    throw new InvalidOperationException(string.Format("No folder for type {0} found on Cpu", typeof(T)));
                }

                return specificFolder;
            }
        }

        protected bool HasSpecificFolder<T>(ICoreObject parent) where T : class, IFolder
        {
            CheckForIsValid();
            using (var coreObjectCollection = parent.GetLinkedObjects(FolderParentData.Folders))
            {
                var specificFolder = FailsafeObjectFactory.TryCreateList<T>(coreObjectCollection.ToArray()).SingleOrDefault();
                return specificFolder != null;
            }
        }

        protected bool TryGetSpecificFolder<T>(ICoreObject parent, out T specificFolder) where T : class, IFolder
        {
            CheckForIsValid();
            using (var coreObjectCollection = parent.GetLinkedObjects(FolderParentData.Folders))
            {
                specificFolder = FailsafeObjectFactory.TryCreateList<T>(coreObjectCollection.ToArray()).SingleOrDefault();
                return specificFolder != null;
            }
        }
                   
        protected ISwUnitFacade SwUnitFacade
        {
            get
            {
                CheckForIsValid();
                // The facade is built from this device's core object on first use and cached like
                // the type information.
                return m_SwUnitFacade ?? (m_SwUnitFacade = FomTechnicalCoreObjectsBlFactory.CreateSwUnitFacade(CoreObject));
            }
        }
        #region private members
        private ITypeInformation m_CpuTypeInformation;
        private ISwUnitFacade m_SwUnitFacade;
        #endregion
    }
}
