/*
 * Offers a library element as an auto-completion entry that is inserted as is. It shows the
 * element's name, icon and description, and matches by a case-insensitive prefix of its name.
 */
using System;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class LibraryElementSolution : AutoCompleteSolution<ILibraryElementAccess>
    {
        /// <summary>
        /// Backing field passed by reference to LazyValue.Get, which receives the element's icon
        /// getter as its factory.
        /// </summary>
        private Image m_Icon;

        public LibraryElementSolution(ILibraryElementAccess access) : base(access, FinishingBehaviour.Adopt)
        {
            if (access == null)
                throw new ArgumentNullException("access");
        }

        public override string Name
        {
            get
            {
                return DataObject.Name;
            }
        }

        public override Image Icon
        {
            get
            {
                return LazyValue.Get(ref m_Icon, () => DataObject.Icon);
            }
        }

        public override string Comment { get { return DataObject.Description; } }

        public override bool Matches(string input)
        {
            return Name.StartsWith(input, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
