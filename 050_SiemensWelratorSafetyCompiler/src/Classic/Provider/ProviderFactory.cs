/*
 * Maps each parameter type found on a library block parameter descriptor to a routine that builds
 * the matching IDbParamProvider. Each routine hands its provider only the hardware, module, data
 * block, program, runtime group, node or syntax-check objects that provider needs. The constructor
 * stores these context objects in public properties and fills a dictionary from
 * FailsafeLibBlkParamType to a private creator method, and several types share one creator. Create
 * first records the caller's isComplem flag in IsComplem and then dispatches through the
 * dictionary, so each creator reads that flag and the current property values at the moment it
 * runs. Parameter types without an entry yield null instead of an exception.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// One instance serves any number of Create calls against the same context objects; only
    /// IsComplem changes from call to call, and only through Create.
    /// </summary>
    internal class ProviderFactory: IProviderFactory
    {
        /// <summary>
        /// The context properties are publicly settable and are read when a provider is built, not
        /// when the factory is constructed. Reassigning one affects providers created afterwards,
        /// while providers already built keep the reference they were given.
        /// </summary>
        public IHwcnInfo HwcnInfo { get; set; }

        public IFModule Module { get; set; }

        public IFailsafeModuledataInfo ModuleDataInfo { get; set; }

        public IFDataBlock Idb { get; set; }

        public IFBlock StdIdb { get; set; }

        public IFailsafeProgram Program { get; set; }

        public IFailsafeRuntimegroup Rtg { get; set; }

        public IFailsafeNode Node { get; set; }

        public ISyntaxCheck SyntaxCheck { get; set; }


        /// <summary>
        /// Holds the flag of the most recent Create call and is false until Create runs. Creators
        /// read it instead of taking it as a parameter, which is why Create must assign it before
        /// dispatching.
        /// </summary>
        public bool IsComplem { get; private set; }


        /// <summary>
        /// Dispatch table from parameter type to creator. It is filled once in the constructor and
        /// never modified afterwards, so the set of supported types is fixed for the life of the
        /// factory.
        /// </summary>
        private readonly IDictionary<FailsafeLibBlkParamType, Func<IFailsafeLibBlkParamDescr, IDbParamProvider>> m_ProviderCreator;


        /// <summary>
        /// No argument is checked for null. A null dependency is stored as is and only reaches the
        /// providers whose creators pass that property on.
        /// </summary>
        public ProviderFactory(
            IHwcnInfo hwcnInfo,
            IFModule module,
            IFailsafeModuledataInfo moduleDataInfo,
            IFDataBlock idb,
            IFBlock stdIdb,
            IFailsafeProgram program,
            IFailsafeRuntimegroup rtg,
            IFailsafeNode node,
            ISyntaxCheck syntaxCheck)
        {
            HwcnInfo = hwcnInfo;
            Module = module;
            ModuleDataInfo = moduleDataInfo;
            Idb = idb;
            StdIdb = stdIdb;
            Program = program;
            Rtg = rtg;
            Node = node;
            SyntaxCheck = syntaxCheck;
            // Each entry is a method group bound to this instance, so creators see this factory's
            // properties. The collection initializer calls Add, so listing the same type twice
            // would throw ArgumentException during construction. Types that appear here share a
            // creator when their providers differ only by what the descriptor carries.
            m_ProviderCreator = new Dictionary<FailsafeLibBlkParamType, Func<IFailsafeLibBlkParamDescr, IDbParamProvider>>()
            {
                {FailsafeLibBlkParamType.Connection, ConnectionProviderCreator},
                {FailsafeLibBlkParamType.HwconfigAttr, HwcnAttributeProviderCreator},
                {FailsafeLibBlkParamType.DriverCalculation, DriverCalculationCreator},
                {FailsafeLibBlkParamType.ValueCheck, ValueCheckCreator},
                {FailsafeLibBlkParamType.PlzIn, PlzCreator},
                {FailsafeLibBlkParamType.PlzOut, PlzCreator},
                {FailsafeLibBlkParamType.PlzWd, PlzCreator},
                {FailsafeLibBlkParamType.Laddr, LaddrCreator},
                {FailsafeLibBlkParamType.MaxCycleTime, MaxCycleTimeCreator},
                {FailsafeLibBlkParamType.CrcImp, CrcImpCreator},
                {FailsafeLibBlkParamType.CrcIn, CrcInCreator},
                {FailsafeLibBlkParamType.CrcOut, CrcOutCreator},
                {FailsafeLibBlkParamType.BoByIn, BoByInCreator},
                {FailsafeLibBlkParamType.BoByIfIn, BoByIfInCreator},
                {FailsafeLibBlkParamType.BoByOut, BoByOutCreator},
                {FailsafeLibBlkParamType.BoByIfOut, BoByOutCreator},
                {FailsafeLibBlkParamType.DriverBoolChannelsIn, DriverBoolChannelsInCreator},
                {FailsafeLibBlkParamType.DriverBoolChannelsOut, DriverBoolChannelsOutCreator},
                {FailsafeLibBlkParamType.DriverIntChannelsIn, DriverIntChannelsInCreator},
                {FailsafeLibBlkParamType.DriverIntChannelsOut, DriverIntChannelsOutCreator},
                {FailsafeLibBlkParamType.DriverTimeout, DriverTimeoutCreator},
                {FailsafeLibBlkParamType.CdvNr, CdvNrCreator},
                {FailsafeLibBlkParamType.CdvOff, CdvOffsetCreator},
                {FailsafeLibBlkParamType.CdvOffPvBoolIn, CdvOffsetPVBoolInCreator},
                {FailsafeLibBlkParamType.CdvOffPvIntIn, CdvOffsetPVIntInCreator},
                {FailsafeLibBlkParamType.CdvOffPvDIntIn, CdvOffsetPVDIntInCreator},
                {FailsafeLibBlkParamType.CdvOffPvBoolOut, CdvOffsetPVBoolOutCreator},
                {FailsafeLibBlkParamType.CdvOffPvIntOut, CdvOffsetPVIntOutCreator},
                {FailsafeLibBlkParamType.CdvOffPvDIntOut, CdvOffsetPVDIntOutCreator},
                {FailsafeLibBlkParamType.CdvOffQBadBoolIn, CdvOffsetQBADBoolInCreator},
                {FailsafeLibBlkParamType.CdvOffQBadIntIn, CdvOffsetQBADIntInCreator},
                {FailsafeLibBlkParamType.CdvOffQBadDIntIn, CdvOffsetQBADDIntInCreator},
                {FailsafeLibBlkParamType.CdvOffQBadBoolOut, CdvOffsetQBADBoolOutCreator},
                {FailsafeLibBlkParamType.CdvOffQBadIntOut, CdvOffsetQBADIntOutCreator},
                {FailsafeLibBlkParamType.CdvOffQBadDIntOut, CdvOffsetQBADDIntOutCreator},
                {FailsafeLibBlkParamType.CftVer, FparVersionCreator},
                {FailsafeLibBlkParamType.MaskPvBoolOut, MaskPvOutCreator},
                {FailsafeLibBlkParamType.MaskPvBoolIn, MaskPvInCreator},
                {FailsafeLibBlkParamType.DrvSendLen, DrvSendlenCreator},
                {FailsafeLibBlkParamType.DrvRcvLen, DrvRcvlenCreator},
                {FailsafeLibBlkParamType.ChGranPass, ChGranPassCreator},
                {FailsafeLibBlkParamType.Ackop, AckopCreator},
                {FailsafeLibBlkParamType.AlgcomFB, AlgComCreator},
                {FailsafeLibBlkParamType.AlgcomFB_P, AlgComCreator},
                {FailsafeLibBlkParamType.AlgcomIDB, AlgComCreator},
                {FailsafeLibBlkParamType.AlgcomIDB_P, AlgComCreator},
                {FailsafeLibBlkParamType.PbkDbCrc, PbkDbCrcCreator},
                {FailsafeLibBlkParamType.PbkDb, PbkDbCreator},
                {FailsafeLibBlkParamType.PbkDbF, PbkDbCreator},
                {FailsafeLibBlkParamType.PbkDb_P, PbkDbCreator},
                {FailsafeLibBlkParamType.PbkDbF_P, PbkDbCreator},
                {FailsafeLibBlkParamType.PbkDBStandard, PbkDbCreator},
                {FailsafeLibBlkParamType.PermSafety, PermSafetyCreator},
                {FailsafeLibBlkParamType.Warmstart, WarmstartCreator},
                {FailsafeLibBlkParamType.Warmstart_P, WarmstartCreator},
                {FailsafeLibBlkParamType.Warmstart_PF, WarmstartCreator},
                {FailsafeLibBlkParamType.Warmstart_TF, WarmstartCreator},        
                {FailsafeLibBlkParamType.RuntimegroupId, RuntimegroupIdCreator},            
                {FailsafeLibBlkParamType.AlgcomDbX, AlgcomDbXCreator},                       
                {FailsafeLibBlkParamType.NotCoded, NotCodedCreator},                       
                {FailsafeLibBlkParamType.DbNrDiag, DbNrDiagCreator},                         
                {FailsafeLibBlkParamType.UsendFb, UsendFbCreator},                          
                {FailsafeLibBlkParamType.UsendDb, UsendDbCreator},                          
                {FailsafeLibBlkParamType.UrcvFb, UrcvFbCreator},                                 
                {FailsafeLibBlkParamType.UrcvDb, UrcvDbCreator}                                 
            };
        }

        /// <summary>
        /// Returns a new provider on each call, even for a repeated descriptor, because every
        /// creator constructs a fresh object. For example, with a descriptor of type PlzOut and
        /// isComplem true, PlzCreator runs and builds a PlzProvider with Rtg and true.
        /// </summary>
        public IDbParamProvider Create(IFailsafeLibBlkParamDescr paramDescr, bool isComplem)
        {
            // Must come before the lookup, because the creator invoked below reads IsComplem
            // rather than receiving isComplem directly.
            IsComplem = isComplem;

            Func<IFailsafeLibBlkParamDescr, IDbParamProvider> providerCreator;
            // A null paramDescr throws NullReferenceException here when ParamType is read. An
            // unmapped type simply fails the lookup.
            if (m_ProviderCreator.TryGetValue(paramDescr.ParamType, out providerCreator))
            {
                return providerCreator(paramDescr);
            }
            // Callers have to handle null, which signals a parameter type with no provider.
            // IsComplem has still been updated in that case.
            return null;
        }

        /// <summary>
        /// Only this creator passes both Idb and StdIdb, together with Rtg and Node.
        /// </summary>
        private IDbParamProvider ConnectionProviderCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new ConnectionProvider(paramDescr, Idb, StdIdb, Rtg, Node, IsComplem);
        }

        /// <summary>
        /// Receives the hardware info, the module and its data info, the same trio that
        /// DriverCalculationCreator passes on.
        /// </summary>
        private IDbParamProvider HwcnAttributeProviderCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new HwConfigAttributeProvider(paramDescr, HwcnInfo, Module, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider DriverCalculationCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DriverCalculationProvider(paramDescr, HwcnInfo, Module, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// Besides Module and HwcnInfo it passes Program, one of two creators that use Program;
        /// PermSafetyCreator is the other.
        /// </summary>
        private IDbParamProvider ValueCheckCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new ValueCheckProvider(paramDescr, Program, Module, HwcnInfo, IsComplem);
        }

        /// <summary>
        /// Used for PlzIn, PlzOut and PlzWd alike. The provider gets only the descriptor, Rtg and
        /// the flag, so anything that separates the three types can only come from the descriptor.
        /// </summary>
        private IDbParamProvider PlzCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new PlzProvider(paramDescr, Rtg, IsComplem);
        }

        /// <summary>
        /// From here through AckopCreator, each creator depends on ModuleDataInfo alone, apart from
        /// the descriptor and the flag.
        /// </summary>
        private IDbParamProvider LaddrCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new LaddrProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider MaxCycleTimeCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new MaxCycleTimeProvider(paramDescr, Rtg, IsComplem);
        }

        private IDbParamProvider CrcImpCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CrcImpProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// DriverTimeout and the four driver channel creators that follow each map one-to-one to
        /// their own parameter type.
        /// </summary>
        private IDbParamProvider DriverTimeoutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DriverTimeoutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider DriverIntChannelsOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DriverIntChannelsOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider DriverIntChannelsInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DriverIntChannelsInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider DriverBoolChannelsOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DriverBoolChannelsOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }


        private IDbParamProvider DriverBoolChannelsInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DriverBoolChannelsInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// Registered for both BoByOut and BoByIfOut. BoByIfIn, by contrast, has its own creator
        /// and provider.
        /// </summary>
        private IDbParamProvider BoByOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new BoByOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider BoByIfInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new BoByIfInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }


        private IDbParamProvider BoByInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new BoByInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CrcOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CrcOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CrcInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CrcInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// CdvNr and CdvOff each have a dedicated creator, separate from the typed offset variants
        /// below.
        /// </summary>
        private IDbParamProvider CdvNrCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvNrProvider(paramDescr, ModuleDataInfo, IsComplem);
        }


        private IDbParamProvider CdvOffsetCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// Starts the twelve typed offset creators, covering PV and QBAD, each for Bool, Int and
        /// DInt, in and out. Each pairs one enum value with one provider class of the matching
        /// name.
        /// </summary>
        private IDbParamProvider CdvOffsetPVBoolInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetPVBoolInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetPVDIntInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetPVDIntInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }        

        private IDbParamProvider CdvOffsetPVIntInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetPVIntInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetPVBoolOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetPVBoolOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetPVDIntOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetPVDIntOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetPVIntOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetPVIntOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetQBADBoolInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetQBADBoolInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetQBADDIntInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetQBADDIntInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetQBADIntInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetQBADIntInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetQBADBoolOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetQBADBoolOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetQBADDIntOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetQBADDIntOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider CdvOffsetQBADIntOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new CdvOffsetQBADIntOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// Registered under the CftVer parameter type, although the creator and provider are named
        /// FparVersion.
        /// </summary>
        private IDbParamProvider FparVersionCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new FparVersionProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// MaskPvOutCreator is registered for MaskPvBoolOut and MaskPvInCreator for MaskPvBoolIn,
        /// even though the provider names drop the Bool.
        /// </summary>
        private IDbParamProvider MaskPvOutCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new MaskPvOutProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider MaskPvInCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new MaskPvInProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider DrvSendlenCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DrvSendlenProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider DrvRcvlenCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new DrvRcvlenProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider ChGranPassCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new ChGranPassProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        private IDbParamProvider AckopCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new AckopProvider(paramDescr, ModuleDataInfo, IsComplem);
        }

        /// <summary>
        /// Serves AlgcomFB, AlgcomFB_P, AlgcomIDB and AlgcomIDB_P, and passes only Rtg as context.
        /// </summary>
        private IDbParamProvider AlgComCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new AlgComProvider(paramDescr, Rtg, IsComplem);
        }

        /// <summary>
        /// The only creator that passes SyntaxCheck, together with Node.
        /// </summary>
        private IDbParamProvider PbkDbCrcCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new PbkDbCrcProvider(paramDescr, Node, SyntaxCheck, IsComplem);
        }

        /// <summary>
        /// Serves PbkDb, PbkDbF, PbkDb_P, PbkDbF_P and PbkDBStandard, passing Rtg and Node.
        /// PbkDbCrc is kept apart because it needs SyntaxCheck instead of Rtg.
        /// </summary>
        private IDbParamProvider PbkDbCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new PbkDbProvider(paramDescr, Rtg, Node, IsComplem);
        }

        /// <summary>
        /// Passes Program without any module data, so this provider does not depend on
        /// ModuleDataInfo.
        /// </summary>
        private IDbParamProvider PermSafetyCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new PermSafetyProvider(paramDescr, Program, IsComplem);
        }

        /// <summary>
        /// Serves the four Warmstart variants and passes no context object at all, only the
        /// descriptor and the flag.
        /// </summary>
        private IDbParamProvider WarmstartCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new WarmstartProvider(paramDescr, IsComplem);
        }

        /// <summary>
        /// This creator and the remaining Rtg-based ones, except AlgcomDbX and NotCoded, take the
        /// runtime group as their only context object.
        /// </summary>
        private IDbParamProvider RuntimegroupIdCreator(IFailsafeLibBlkParamDescr paramDescr)
        {
            return new RuntimegroupIdProvider(paramDescr, Rtg, IsComplem);
        }

        /// <summary>
        /// Like WarmstartCreator, it needs nothing beyond the descriptor and the flag.
        /// </summary>
        private IDbParamProvider AlgcomDbXCreator(IFailsafeLibBlkParamDescr paramDescr)        
        {            
            return new AlgcomDbXProvider(paramDescr, IsComplem);        
        }

        
        /// <summary>
        /// Registered under NotCoded, it also takes only the descriptor and the flag.
        /// </summary>
        private IDbParamProvider NotCodedCreator(IFailsafeLibBlkParamDescr paramDescr)        
        {            
            return new NotCodedProvider(paramDescr, IsComplem);        
        }

        
        /// <summary>
        /// Passes Rtg as its only context object.
        /// </summary>
        private IDbParamProvider DbNrDiagCreator(IFailsafeLibBlkParamDescr paramDescr)        
        {            
            return new DbNrDiagProvider(paramDescr, Rtg, IsComplem);        
        }

        
        /// <summary>
        /// UsendFb and UrcvFb, further down, map to providers whose names match their keys.
        /// </summary>
        private IDbParamProvider UsendFbCreator(IFailsafeLibBlkParamDescr paramDescr)        
        {            
            return new UsendFbProvider(paramDescr, Rtg, IsComplem);        
        }

        
        /// <summary>
        /// The UsendDb key builds a UsendIdbProvider, so the enum and provider names differ here.
        /// </summary>
        private IDbParamProvider UsendDbCreator(IFailsafeLibBlkParamDescr paramDescr)        
        {            
            return new UsendIdbProvider(paramDescr, Rtg, IsComplem);        
        }

        
        private IDbParamProvider UrcvFbCreator(IFailsafeLibBlkParamDescr paramDescr)        
        {            
            return new UrcvFbProvider(paramDescr, Rtg, IsComplem);        
        }

        
        /// <summary>
        /// As with UsendDb, the UrcvDb key builds a UrcvIdbProvider.
        /// </summary>
        private IDbParamProvider UrcvDbCreator(IFailsafeLibBlkParamDescr paramDescr)        
        {            
            return new UrcvIdbProvider(paramDescr, Rtg, IsComplem);        
        }

    }
}
