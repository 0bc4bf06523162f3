/*
 * Declares a runtime group of the failsafe program. It holds the program and program proxy,
 * algorithm info and DB, control, diagnosis and driver block calls, used tags, and the proxies it
 * owns keyed by name. It records used modules, tags, user DBs and blocks, and maps user DB numbers
 * to image DB numbers. It also supplies three reference values through GetReferencePLZ1 to
 * GetReferencePLZ3.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal interface IFailsafeRuntimegroup
    {
        IFailsafeProgram Program { get; }

        IFailsafeInternProgram ProgramIntern { get; }

        IFailsafeProxyBlock ProgramProxy { get; }

        IFailsafeAlgInfo AlgInfo { get; }

        IOfflineBlockBase AlgDB { get; }

        FCallBlock FCall1 { get; }

        IFBlockInstance Ctrl1Call { get; }

        IFBlockInstance Ctrl2Call { get; }

        IList<IFBlockInstance> DriverBlocksIn { get; }

        IList<IFBlockInstance> DriverBlocksOut { get; }

        Dictionary<string, IIdent> UsedTags { get; }

        IEnumerable<int> DriverAdresses { get; }

        FBlockInstance DiagCall { get; }

        IFBlockInstance CopyDb { get; }

        /// <summary>
        /// Read-write, so the group holds mutable state that callers can change between steps.
        /// </summary>
        int OpenDBRegister { get; set; }

        int CodedIDBNumber { get; }

        string GetName();

        void AddProxy(IFailsafeProxyBlock proxy);

        /// <summary>
        /// A proxy can be looked up either by name here or by block class and number below. Proxies
        /// exposes the name-keyed dictionary itself.
        /// </summary>
        IFailsafeProxyBlock GetProxy(string name);

        IFailsafeProxyBlock GetProxy(BlockClass type, int nr);

        Dictionary<string, IFailsafeProxyBlock> Proxies { get; }

        int GetImageDbNr(int userDbNr);

        void AddUserdbNr2ImagedbNr(int stdNr, int codedNr);

        void AddUsedModule(IFModule module);

        void AddStartvalSignature(IFCodeBlock fb, IFBlock idb, IClassicBlockManager blkManager);

        uint GetReferencePLZ1();

        uint GetReferencePLZ2();

        uint GetReferencePLZ3();

        void AddUsedTag(IFailsafeParam tag);

        void AddUserDB(uint dbNr);

        /// <summary>
        /// Besides the raw uint number, a user DB can also be given as a block.
        /// </summary>
        void AddUserDB(IOfflineBlockBase block);

        bool IsBlockUsed(IOfflineBlockBase block);

        void AddUsedBlock(IOfflineBlockBase block);

        IFailsafeBlockInfo AddFBlockInfo(IFBlock block);

        IFBlock GetCodedBlock(string uncodedName);

        void ReleaseShadowBlocks();

        void Dispose();

        void AddSendInstruction(IFailsafeNode node);

        IEnumerable<IUdt> GetUsedUdts();
    }
}
