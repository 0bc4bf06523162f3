/*
 * Holds the created, deleted and changed XmlPartId lists of one container; instances come only
 * from the two Create factories, since the constructor is private.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification {
    internal sealed class XmlPartChanges {
        private XmlPartChanges() {
        }

        /// <summary>
        /// Builds a new instance with copies of the current created and deleted lists and the given
        /// changed parts; this instance is left unchanged.
        /// </summary>
        public XmlPartChanges WithChangedParts(IEnumerable<XmlPartId> changedParts) {
            return Create(CreatedParts, DeletedParts, changedParts);
        }

        /// <summary>
        /// Each sequence is copied into a new PEList, so later changes to the inputs do not reach
        /// the result; a null argument makes ToList throw.
        /// </summary>
        public static XmlPartChanges Create(IEnumerable<XmlPartId> createdParts, IEnumerable<XmlPartId> deletedParts, IEnumerable<XmlPartId> changedParts) {
            return new XmlPartChanges {
                CreatedParts = new PEList<XmlPartId>(createdParts.ToList()),
                DeletedParts = new PEList<XmlPartId>(deletedParts.ToList()),
                ChangedParts = new PEList<XmlPartId>(changedParts.ToList())
            };
        }

        public static XmlPartChanges Create() {
            return new XmlPartChanges {
                CreatedParts = new PEList<XmlPartId>(),
                DeletedParts = new PEList<XmlPartId>(),
                ChangedParts = new PEList<XmlPartId>()
            };
        }

        public IList<XmlPartId> ChangedParts { get; set; }
        public IList<XmlPartId> DeletedParts { get; set; }
        public IList<XmlPartId> CreatedParts { get; set; }
    }

}
