/*
 * Every Add method goes through AddAsObject, which creates a fresh object with the given rid,
 * appends it to a shared list and wraps it in a mapper; the returned writer then fills in that
 * same object, so calls to it after the Add still change what AsObjects holds. The Set methods
 * overwrite their properties on each call. AddProgramCycle also records the OB rids for its rid,
 * and AddTypeInfo collects binaries independently of the AS objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.IfrHash;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.LoadableAccess.DOLExternal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation
{
    /// <summary>
    /// Builds a loadable: it keeps the header and the ES and PLC infos it is given, creates an AS object with the rid
    /// asked for on each Add (handing out the writer of its class) and collects the binaries of the type infos.
    /// </summary>
    internal class LoadableBuilder : ILoadableBuilder
    {
        private readonly IfrHashCalculator m_IfrHashCalculator;
        private readonly List<Siemens.Automation.OMSPlus.Managed.Object> m_AsObjects = new List<Siemens.Automation.OMSPlus.Managed.Object>();
        /// <summary>
        /// Keyed by program cycle rid: a second AddProgramCycle with the same rid replaces the
        /// earlier OB list, and a null list is stored as an empty array.
        /// </summary>
        private readonly Dictionary<uint, uint[]> m_ProgramCycleObRids = new Dictionary<uint, uint[]>();
        private readonly List<IReadOnlyList<byte>> m_TypeInfos = new List<IReadOnlyList<byte>>();

        public LoadableBuilder(IfrHashCalculator ifrHashCalculator)
        {
            m_IfrHashCalculator = ifrHashCalculator ?? throw new ArgumentNullException(nameof(ifrHashCalculator));
        }

        public LoadableType LoadableType { get; private set; }

        /// <summary>
        /// Starts as an empty array so it is never null, even when SetHeader is never called.
        /// </summary>
        public IReadOnlyList<string> UnitNames { get; private set; } = new string[0];

        public Endianness EsEndianness { get; private set; }

        public Version EsVersion { get; private set; }

        public Endianness PlcEndianness { get; private set; }

        public uint ProjectVersion { get; private set; }

        public string ModuleIdentifier { get; private set; }

        /// <summary>The AS objects added, in their order.</summary>
        public IReadOnlyList<Siemens.Automation.OMSPlus.Managed.Object> AsObjects => m_AsObjects.AsReadOnly();

        /// <summary>
        /// AsReadOnly wraps the live list, so type infos added after reading this property still
        /// appear through it.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<byte>> TypeInfos => m_TypeInfos.AsReadOnly();

        /// <summary>
        /// The unit names are copied into a new array, so later changes to the caller's sequence do
        /// not show here; null gives an empty list.
        /// </summary>
        public void SetHeader(LoadableType loadableType, IEnumerable<string> unitNames)
        {
            LoadableType = loadableType;
            UnitNames = unitNames == null ? new string[0] : unitNames.ToArray();
        }

        public void SetEsInfo(Endianness endianness, Version version)
        {
            EsEndianness = endianness;
            EsVersion = version;
        }

        public void SetPlcInfo(Endianness endianness, uint projectVersion, string moduleIdentifier)
        {
            PlcEndianness = endianness;
            ProjectVersion = projectVersion;
            ModuleIdentifier = moduleIdentifier;
        }

        public IASObjectSimpleWriter AddProgramCycleOb(uint rid)
        {
            return new ProgramCycleOBWriter(AddAsObject(rid));
        }

        public IASObjectSimpleWriter AddFc(uint rid)
        {
            return new FCWriter(AddAsObject(rid));
        }

        public IASObjectSimpleWriter AddFb(uint rid)
        {
            return new FBWriter(AddAsObject(rid));
        }

        public IASObjectSimpleWriter AddDb(uint rid)
        {
            // The loadable holds no configured types, so the DB's writer reads no type info times.
            return new DBWriter(AddAsObject(rid), new TypeInfoModificationTimeAccess(null));
        }

        public IASObjectSimpleWriter AddEsSourceInfo(uint rid)
        {
            return new EsSourceInfoWriter(AddAsObject(rid));
        }

        /// <summary>
        /// The OB rids are recorded before the AS object is created; calling twice with the same
        /// rid adds two AS objects but keeps only the last OB array.
        /// </summary>
        public IASObjectSimpleWriter AddProgramCycle(uint rid, uint[] obRids)
        {
            m_ProgramCycleObRids[rid] = obRids ?? new uint[0];
            return new SWEventDefinitionWriter(AddAsObject(rid));
        }

        public IASObjectSimpleWriter SetPlcProgramChange(uint rid)
        {
            return new PlcProgramChangeWriter(AddAsObject(rid));
        }

        public void AddTypeInfo(IReadOnlyList<byte> binary)
        {
            // Null is rejected here, so TypeInfos never holds a null entry; the binaries are kept
            // in call order.
            m_TypeInfos.Add(binary ?? throw new ArgumentNullException(nameof(binary)));
        }

        public Loadable GetLoadable()
        {
            return new Loadable();
        }

        /// <summary>
        /// Objects are appended in call order and rids are not checked for duplicates, e.g.
        /// AddFc(5), AddDb(7), AddFc(5) gives AsObjects with rids 5, 7, 5.
        /// </summary>
        private IAsDataMapper AddAsObject(uint rid)
        {
            var asObject = new Siemens.Automation.OMSPlus.Managed.Object();
            asObject.SetRID(new Rid(rid));
            m_AsObjects.Add(asObject);
            return SPLOMSPlusObject.Create(ref asObject, false);
        }
    }
}
