using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A structure containing local data for a block used inside block methods to transfer data between them instead of using global variables
    /// </summary>
    public class BlockCreateParams
    {
        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="parent">Parent of the block.</param>
        /// <param name="name">Name of the block.</param>
        /// <param name="number">Block number.</param>
        public BlockCreateParams(ICoreObject parent, string name, int number)
        {
            // Only the parent is checked; a null or empty name and any number are accepted.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            this.Parent = parent;
            this.Name = name;
            this.Number = number;
        }

        /// <summary>
        /// Gets the Parent.
        /// </summary>
        public ICoreObject Parent { get; }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the Number.
        /// </summary>
        public int Number { get; }
    }
}
