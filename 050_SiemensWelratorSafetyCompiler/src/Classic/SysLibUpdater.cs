using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Updater implementation for general compile, this class is used when the program was not modified at all and no recompile of the F-Libary is necessary
    /// </summary>
    class SysLibUpdateNotRequired : ISysLibUpdater
    {
        /// <summary>
        /// Returns always true (requirement of task FOS_UPG_004107)
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            // Always reports success so the compile carries on without touching the system blocks.
            return true;
        }
    }

    /// <summary>
    /// Updater implementation for general compile
    /// </summary>
    class SysLibUpdater : ISysLibUpdater
    {
        public IFailsafeProgram Program { get; set; }
        /// <summary>
        /// A null program is rejected here so Update can call into Program without a check.
        /// </summary>
        public SysLibUpdater(IFailsafeProgram program)
        {
            if (program is null)
            {
                throw new ArgumentNullException("program");
            }
            Program = program;
        }

        /// <summary>
        /// Updates the F-System
        /// </summary>
        /// <returns></returns>
        public bool Update()
        {
            // The result of UpdateSystemBlocks is passed through unchanged as the success flag.
            return Program.UpdateSystemBlocks();
        }
    }
}
