using System;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    /// <summary>
    /// This class is used as part of IPrintDataNetworkData (=> which network call which block) to define the calling block as well as the instance name if it is an instance block
    /// Example for instance block: PROFIBUS_DRIVEMODULE_F##001
    /// The instance name is needed for mapping a pn driver to a specific profinet subnet.
    /// </summary>
    public class NameOfCalledBlockData
    {
        /// <summary>
        /// Stays null unless the two-argument constructor is used.
        /// </summary>
        private readonly string m_InstructionName = null;

        /// <summary>
        /// name of calling block like: PROFIBUS_DRIVE_MODULE_F
        /// </summary>
        public string NameOfCalledBlock
        {
            get;
        }

        /// <summary>
        /// instance name of calling block
        /// </summary>
        public string InstructionName
        {
            get
            {
                // Reading this while HasInstructionName is false throws, even though the field
                // would just be null. Callers must check the flag first.
                if (!HasInstructionName)
                {
                    throw new System.InvalidOperationException("Call HasInstructionName before accessing.");
                }
                else
                {
                    return m_InstructionName;
                }
            }
        }

        /// <summary>
        /// was any instruction name written? (needed esp. for IMs which never need one.)
        /// </summary>
        public bool HasInstructionName
        {
            get;
        }

        /// <summary>
        /// Only to be used for calling blocks which CAN have instance name but currently dont!
        /// </summary>
        /// <param name="nameOfCalledBlock"></param>
        internal NameOfCalledBlockData(string nameOfCalledBlock)
        {
            NameOfCalledBlock = nameOfCalledBlock;
            this.HasInstructionName = false;
        }

        /// <summary>
        /// Only to be used for calling blocks which have instance name or always dont have any instance name! (e.g. IM or PROFINET_DRIVE_MODULE_F)
        /// </summary>
        internal NameOfCalledBlockData(string nameOfCalledBlock, string instructionName)
        {
            // HasInstructionName becomes true even when instructionName is null or empty. The flag
            // only records which constructor was used.
            NameOfCalledBlock = nameOfCalledBlock;
            this.m_InstructionName = instructionName;
            this.HasInstructionName = true;
        }
    }
}
