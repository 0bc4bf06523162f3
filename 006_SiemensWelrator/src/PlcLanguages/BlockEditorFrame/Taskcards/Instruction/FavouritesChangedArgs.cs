using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// Event arguments for changes to the favourite instructions
    /// </summary>
    public class FavouritesChangedArgs : EventArgs
    {

        /// <summary>Index of the instruction within the favourite list</summary>
        public int Index { get; private set; }

        /// <summary>Name of the instruction set, e.g. "Standard"</summary>
        public string InstructionSetName { get; private set; }

        /// <summary>Change that occured to the favourite list, e.g. ListChangedReason.ItemAdded</summary>
        public Siemens.Automation.Basics.ListChangedReason Reason { get; private set; }

        /// <summary>Add/Remove the function element specified here to/from the favorites</summary>
        public IGuiElementNode Element { get; private set; }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="instructionSetName">Instruction set (usually STANDARD/OPTIONAL)</param>
        /// <param name="reason">Change that occured to the favourite list</param>
        /// <param name="element">Element that is to be added/removed to/from the favorites</param>
        /// <param name="index">Index of the instruction within the favourite list</param>
        public FavouritesChangedArgs(string instructionSetName,
                                     Automation.Basics.ListChangedReason reason,
                                     IGuiElementNode element,
                                     int index)
        {
            // The arguments are stored unchecked; element and set name may be null.
            this.InstructionSetName = instructionSetName;
            this.Reason             = reason;
            this.Element            = element;
            // Index refers to a position in the favourite list.
            this.Index              = index;
        }

    } // FavouritesChangedArgs
}
