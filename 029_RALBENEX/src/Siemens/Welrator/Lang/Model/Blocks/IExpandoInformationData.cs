namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The expando attributes of a block, set and read by name through IGenericAttributeSet (the meta
    /// model declares this set without generated attributes).
    /// </summary>
    public interface IExpandoInformationData : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
        /// <summary>Whether the initial values of the data block were changed on the device (the upload sets it by this name).</summary>
        bool InitialValuesChanged { get; set; }

        /// <summary>The number of the IO system an organization block is assigned to (kept by this name; none: not set).</summary>
        uint SelectedIOsystem { get; set; }

        // The attributes the safety program's access control (073) watches by name: the block's load memory size, when its
        // interface was last modified, its number before a renumbering and whether it is to be renumbered, its language
        // level, and the length of its idents in the engineering system.
        uint LoadMemorySize { get; set; }

        System.DateTime LastInterfaceModified { get; set; }

        int PreviousBlockNumber { get; set; }

        bool PreferablyRenumbered { get; set; }

        int BlockLanguageLevel { get; set; }

        uint IdentESLength { get; set; }
    }
}
