using System.Xml.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    ///     Encapsulates actual parameter data for creation of a solely call (not a built-in) with a given
    ///     instruction and its parameters
    /// </summary>
    public struct CallCreationResult
    {
        /// <summary>
        /// The action.
        /// </summary>
        private readonly XElement m_Action;

        /// <summary>
        /// The instruction.
        /// </summary>
        private readonly IInstruction m_Instruction;
        
        /// <summary>
        /// The uid of the instance db.
        /// </summary>
        private readonly int? m_UIdForInstanceDb;
 
        /// <summary>
        /// The ref id of the instruction.
        /// </summary>
        private readonly int m_InstructionUId;

        /// <summary>
        /// Initializes the CallCreationResult.
        /// </summary>
        /// <param name="action">the action.</param>
        /// <param name="instruction">the instruction created.</param>
        /// <param name="uIdForInstanceDb">the uid of the created instance db, or <see langword="null"/> if there were no instance db created.</param>
        /// <param name="instructionUId">the instruction uid.</param>
        public CallCreationResult(XElement action, IInstruction instruction, int? uIdForInstanceDb, int instructionUId)
        : this()
        {
            // The chained this() call sets all fields to their defaults before they are assigned.
            m_Action = action;
            m_UIdForInstanceDb = uIdForInstanceDb;
            m_InstructionUId = instructionUId;
            m_Instruction = instruction;
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public XElement Action => m_Action;

        /// <summary>
        /// Gets the instruction.
        /// </summary>
        public IInstruction Instruction => m_Instruction;

        /// <summary>
        /// Gets the uid for the created instance db.
        /// </summary>
        public int? UIdForInstanceDb => m_UIdForInstanceDb;

        /// <summary>
        /// The instruction uid.
        /// </summary>
        public int InstructionUId => m_InstructionUId;
    }
}
