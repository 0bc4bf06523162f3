/*
 * Wraps a CPU core object and links it to its online counterpart, which it looks up through
 * FOnlineDlc on every access. Software blocks come from the block service per block class, wrapped
 * as IFObject by the failsafe factory and merged without duplicate ids. Validity depends on the
 * classifier's domain result, passed through a virtual hook that subclasses can override. The
 * order number is read from the hardware configuration info.
 */
extern alias Tags041;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.DataAreas;
using Siemens.Welrator.HwConfiguration.FHwcn;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Tags041::Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Services;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class UnspecificCpu : CpuBase, IUnspecificCpu
    {
        private readonly IClassifier m_Classifier;
        private readonly IBlockService m_BlockService;
        protected readonly IHwcnInfo m_HwcnInfo;
        /// <summary>
        /// Attribute key handed to GetCpuStringAttribute by OrderNumber; protected so subclasses
        /// can query the same attribute.
        /// </summary>
        protected const string OrderNumberAttributeName = "OrderNumber";

        public UnspecificCpu(ICoreObject coreObject,
                             IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                             IFailsafeObjectFactory failsafeObjectFactory,
                             IFOnlineDlc fOnlineDlc,
                             IClassifier classifier,
                             IBlockService blockService,
                             IHwcnInfo hwcnInfo)
            : base(coreObject, fomTechnicalCoreObjectsBlFactory, failsafeObjectFactory, fOnlineDlc)
        {
            // Only blockService is checked here. classifier and hwcnInfo are stored as given and
            // are first used in IsValidCached and OrderNumber.
            if (blockService == null)
                throw new ArgumentNullException("blockService");

            m_Classifier = classifier;
            m_BlockService = blockService;
            m_HwcnInfo = hwcnInfo;
        }

        /// <summary>
        /// Each read repeats the online lookup and asks the factory for a wrapper. It yields null
        /// when no online object is associated.
        /// </summary>
        public IUnspecificOnlineCpu OnlineCpu
        {
            get
            {
                ICoreObject onlineObject = FOnlineDlc.GetOnlineObject(CoreObject);
                if (onlineObject != null)
                {
                    return FailsafeObjectFactory.Create<IUnspecificOnlineCpu>(onlineObject);
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as OnlineCpu, but no wrapper is created.
        /// </summary>
        public bool HasOnlineCpu => FOnlineDlc.GetOnlineObject(CoreObject) != null;

        /// <summary>
        /// The folder is searched under the program host that SwUnitFacade returns.
        /// </summary>
        public ITagtableFolder TagtableFolder => GetSpecificFolder<ITagtableFolder>(SwUnitFacade.GetFProgramHost());

        public bool HasTagtableFolder => HasSpecificFolder<ITagtableFolder>(SwUnitFacade.GetFProgramHost());

        /// <summary>
        /// Each block the service returns for this class is wrapped through the failsafe factory,
        /// with no filtering here.
        /// </summary>
        private IEnumerable<IFObject> GetFBlocksByBlockClass(BlockClass blockClass)
        {
            IList<IFObject> fSwObjects = new List<IFObject>();
            // get all blocks in order to return the devicespecific blocks
            foreach (ICoreObject coreObject in m_BlockService.GetBlocksByTypeAndLanguage(CoreObject, blockClass, ProgrammingLanguage.None))
            {
                fSwObjects.Add(FailsafeObjectFactory.Create<IFObject>(coreObject));
            }
            return fSwObjects;
        }

        /// <summary>
        /// A null argument selects Function and FunctionBlockLocal; an empty array gives an empty
        /// result. Results from all classes are gathered and then reduced to one entry per Id. For
        /// example, if the same block appears under two classes, it is listed once.
        /// </summary>
        public IEnumerable<IFObject> SoftwareObjects(BlockClass[] blockclasses = null)
        {
            IList<IFObject> fSwObjects = new List<IFObject>();
            if (blockclasses == null)
            {
                blockclasses = new BlockClass[] {
                    BlockClass.Function,
                    BlockClass.FunctionBlockLocal
                };
            }
            blockclasses.ForEach(x =>
            {
                fSwObjects.AddRange(GetFBlocksByBlockClass(x));
            });
            return fSwObjects.DistinctBy(o => o.Id);
        }

        /// <summary>
        /// True from the classifier means the CPU is in the F domain. The base hook negates this,
        /// so such a CPU reads as invalid unless a subclass overrides IAmValidCached.
        /// </summary>
        public bool IsValidCached => IAmValidCached(m_Classifier.IsInDomain(CoreObject) == ClassifierResult.FDomain);

        protected virtual bool IAmValidCached(bool isInFDomain)
        {
            return !isInFDomain;
        }

        /// <summary>
        /// Callers get only the string; the success code written by the lookup is not examined
        /// here.
        /// </summary>
        public string OrderNumber
        {
            get
            {
                SuccessCode successCode = default(SuccessCode);
                return m_HwcnInfo.GetCpuStringAttribute(OrderNumberAttributeName, CoreObject, ref successCode, string.Empty);
            }
        }
    }
}
