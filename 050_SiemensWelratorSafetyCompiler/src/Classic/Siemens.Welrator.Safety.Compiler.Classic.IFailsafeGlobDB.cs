/*
 * Gives access to the values of a failsafe global data block. Read loads them from a data block,
 * Write stores them into one, and UpdateValues refreshes them from a program.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal interface IFailsafeGlobDB
    {
        int FProgSignature { get; set; }

        /// <summary>
        /// Set-only, like CanSafetyModeDisabled below, so this value can be given but not read back
        /// through the interface.
        /// </summary>
        int InitSignature { set; }

        DateTime LastGenTime { get; set; }

        int Nummernbereich_DB_von { get; }

        int Nummernbereich_DB_bis { get; }

        int Nummernbereich_FB_von { get; }

        int Nummernbereich_FB_bis { get; }

        bool PermanentSafetyMode { get; }

        int FLibControlMask { get; }

        int MaxLocalData { get; }

        int GlobDBVersion { get; }

        IFDataBlock Block { get; }

        void Read(IFailsafeProgram prog, IFDataBlock db, bool createPersObj);

        void Write(IFailsafeInternProgram prog, IFDataBlock db);

        void UpdateValues(IFailsafeProgram prog);

        bool CanSafetyModeDisabled { set; }
    }
}
