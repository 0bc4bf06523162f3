using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
    /// <summary>
    /// Class represents an intermediate model for an OPC Tag.
    /// It is Utilized to transform tags into a flat list, simplifying serialization in later steps.
    /// </summary>
    internal class OpcUaTagIntermediate
    {
        private int _accessRight;
        private int _visible;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaTagIntermediate"/> class.
        /// </summary>
        /// <param name="accessRight">The access right for the current tag.</param>
        /// <param name="name">The name of this tag.</param>
        /// <param name="visibility">Flag indicating whether the tag is visible or not.</param>
        /// <param name="isDb">Flag indicating whether the current tag belongs to a data block or not.</param>
        public OpcUaTagIntermediate(int accessRight, string name, int visibility, bool isDb)
        {
            SetAccessRightInternal(accessRight);
            Children = new List<OpcUaTagIntermediate>();
            Name = name;
            // The level is the number of dots in the name. For example, "A.B.C" is level 2. A null
            // name throws here.
            LevelInHierarchy = name.Count(s => s == '.');
            _visible = visibility;
            IsDb = isDb;
        }

        /// <summary>
        /// Gets or sets The name of this tag.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the list of child tags.
        /// </summary>
        public List<OpcUaTagIntermediate> Children { get; set; }

        /// <summary>
        /// Gets or sets the parent tag of current tag.
        /// </summary>
        public OpcUaTagIntermediate Parent { get; set; }

        /// <summary>
        /// Gets the level of this tag, indicating its position in the hierarchy.
        /// </summary>
        public int LevelInHierarchy { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the current tag belongs to a data block or not.
        /// </summary>
        public bool IsDb { get; set; }

        /// <summary>
        /// Gets or sets the access rights of the tag.
        /// </summary>
        public int AccessRight
        {
            get => _accessRight;

            set => _accessRight = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tag is visible.
        /// </summary>
        public int Visible { get => _visible; set => _visible = value; }

        /// <summary>
        /// Translate the value to the internal representation for access rights.
        /// </summary>
        /// <param name="value">The access rights as int value comes from the serializer service.</param>
        public void SetAccessRightInternal(int value)
        {
            // Any value other than NoAccess is shifted up by one, so the internal scale keeps 0
            // for no access and the other rights start at 1 + their input value.
            switch (value)
            {
                case (int)AccessRightEnum.NoAccess: // NoAccess
                    _accessRight = 0;
                    break;
                default: // ReadAccess & ReadWrite
                    // There is no range check, so any input value, including negative ones, is
                    // simply incremented.
                    _accessRight = value + 1;
                    break;
            }
        }
    }
}
