/*
 * Exposes a block's type, original part name and library version GUID by reading them from the
 * wrapped core object on each property access. Nothing is cached, so every read reflects the
 * object's current state. Type and name come through the fail-safe object factory's common block
 * view, and the version GUID comes through the IECPL info facade.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Entities
{
    [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "ASSIST-26354")]
    internal class LibBlockAttributeCollection : ILibBlockAttributeCollection
    {
        private readonly IIecplInfoPublicFacade m_IecplInfoFacade;
        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// This is the only way to obtain an instance. It uses the three-argument constructor, so a
        /// null core object or facade throws ArgumentNullException.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "ASSIST-26355")]
        public static ILibBlockAttributeCollection GetNewInstance(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory,
            IIecplInfoPublicFacade iecplInfoFacade)
        {
            return new LibBlockAttributeCollection(coreObject, failsafeObjectFactory, iecplInfoFacade);
        }

        private LibBlockAttributeCollection(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
        {
            FailsafeObjectFactory = failsafeObjectFactory;
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            m_CoreObject = coreObject;
        }

        private LibBlockAttributeCollection(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IIecplInfoPublicFacade iecplInfoFacade)
        {
            FailsafeObjectFactory = failsafeObjectFactory;
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }
            m_CoreObject = coreObject;
            if (iecplInfoFacade == null)
            {
                throw new ArgumentNullException(nameof(iecplInfoFacade));
            }
            m_IecplInfoFacade = iecplInfoFacade;
        }

        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public bool IsBlockIdb
        {
            // True only when the block type is IEC_DB; both identity selectors return null for
            // such blocks.
            get { return ExtractDosType() == BlockClass.IEC_DB; }
        }

        public string OriginalPartName
        {
            get { return ExtractOriginalPartName(); }
        }

        public Guid VersionGuid
        {
            get
            {
                return ExtractVersionGuid();
            }
        }

        private BlockClass ExtractDosType()
        {
            ICommonBlockBase commonBlockBase;
            // Because TryCreate is used, a core object without a common block view fails with
            // ArgumentException instead of producing a null block; OriginalPartName uses Create
            // and has no such check.
            if (!FailsafeObjectFactory.TryCreate(m_CoreObject, out commonBlockBase))
            {
                throw new ArgumentException("generalBlockData");
            }
            return commonBlockBase.BlockType;
        }

        private string ExtractOriginalPartName()
        {
            return FailsafeObjectFactory.Create<ICommonBlockBase>(m_CoreObject).OriginalPartName;
        }

        private Guid ExtractVersionGuid()
        {
            // Prefers the PLC library info's version. When that info is absent, the code falls
            // back to a data block's source library version, and an object that is not a data
            // block or has no source info yields Guid.Empty.
            var iecplObjectInfo = m_IecplInfoFacade.GetIECPLObject(m_CoreObject);
            if (iecplObjectInfo.PlcLibraryInfo == null) //F_UINT etc., F_REAL...
            {
                // The as cast gives null for an object that is not IDataBlock, and the
                // null-conditional check then leads to Guid.Empty.
                var blockKnowHow = iecplObjectInfo as IDataBlock;
                if (blockKnowHow?.SourceLibraryInfo == null)
                {
                    return Guid.Empty;
                }
                return blockKnowHow.SourceLibraryInfo.VersionGuid.Guid;
            }
            return iecplObjectInfo.PlcLibraryInfo.VersionGuid.Guid;
        }
    }
}
