/*
 * Exposes a library instruction's display name and version through the failsafe interface, reading
 * the wrapped instruction on every property access instead of copying its values at construction.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Diagnostics;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.CoreObjects;
using Siemens.Welrator.Safety.Tia.Enums.Failsafe;
using Siemens.Welrator.Safety.Tia.Properties;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FailsafeLibraryInstruction : FailsafeObjectBase, IFailsafeLibraryInstruction
    {  
        private readonly VelvoTroLibInstruction m_LibInstruction;

        internal FailsafeLibraryInstruction(VelvoTroLibInstruction libInstruction, ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
            :base(coreObject, failsafeObjectFactory)
        {
            // Stored without a null check, so a null instruction only fails when a property is
            // first read.
            m_LibInstruction = libInstruction;
        }
        
        /// <inheritdoc />
        public string OriginalName
        {
            get { return m_LibInstruction.DisplayName; }
        }

        /// <inheritdoc />
        public int SubMinorVersion
        {
            get { return m_LibInstruction.Version.Build; }
        }

        public string UsedVersion
        {
             // Uses only the major and minor parts, so version 2.3.7 gives "V2.3". The build part
             // is exposed separately by SubMinorVersion.
             get { return $"V{m_LibInstruction.Version.Major}.{m_LibInstruction.Version.Minor}"; }
        }
    }
}
