using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    /// <summary>
    /// Represents a hw object id inside a certain hw structure, which is identified by the passed
    /// root object of the structure
    /// </summary>
    internal struct HwId : IEquatable<HwId>
    {
        /// <summary>
        /// Returns a HwId consisting of the passed values.
        /// </summary>
        /// <param name="id">The id part of the HwId</param>
        /// <param name="controller">The controller part of the HwId</param>
        public static HwId Create(long id, ICoreObject controller)
        {
            return new HwId { Id = id, Controller = controller };
        }

        public static IEnumerable<HwId> CreateMany(IEnumerable<long> ids, ICoreObject controller)
        {
            // Runs lazily: nothing is checked until enumeration starts. A null controller yields
            // an empty sequence.
            if (controller == null)
                yield break;

            foreach (var hwItemId in ids)
            {
                // Ids of zero or below are skipped.
                if (hwItemId > 0)
                    yield return Create(hwItemId, controller);
            }
        }

        public long Id { get; private set; }
        public ICoreObject Controller { get; private set; }

        public bool Equals(HwId other)
        {
            // Controllers are compared by Id, not by reference; two null controllers count as
            // equal.
            return (Id == other.Id) && (Controller?.Id == other.Controller?.Id);
        }
        public override bool Equals(object obj)
        {
            if (obj is HwId)
            {
                HwId id = (HwId)obj;
                return Equals(id);
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Uses the same Controller.Id as Equals so equal values hash alike; e.g. Id 2 with no
            // controller gives 794.
            return Id.GetHashCode() * 397 ^
                   (Controller != null ? Controller.Id.GetHashCode() : 0);
        }
        public override string ToString()
        {
            return string.Format("Id:{0}, Controller:{1}", Id, Controller?.Id);
        }
    }
}
