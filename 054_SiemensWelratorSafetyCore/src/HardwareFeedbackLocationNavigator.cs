/*
 * Navigation target for a hardware feedback entry. It holds a failsafe core object and a display
 * text, reports whether navigation is possible, and orders instances by creation sequence. The
 * text falls back to the object's core name when none is given. Goto does nothing here;
 * CpuHardwareFeedback wraps this navigator in a command-based one that carries the open command.
 */
using System;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core
{
    public class HardwareFeedbackLocationNavigator : ILocationNavigator, IComparable
    {
        /// <summary>
        /// Shared by all instances and incremented atomically, so each instance gets a unique,
        /// increasing creation id even when created on several threads.
        /// </summary>
        private static long s_NextCreationId;

        private MultiLanguageString InternalLocationText { get; set; }
        private long CreationId { get; }
        private ICoreObject LocationObject { get; }

        /// <summary>
        /// Inits a new instance of IDE HWFC goto.
        /// </summary>
        /// <param name="locationObject">Failsafe object containing logic element</param>
        /// <param name="locationText">Friendly path to target</param>
        public HardwareFeedbackLocationNavigator(ICoreObject locationObject, string locationText)
        {
            CreationId = Interlocked.Increment(ref s_NextCreationId);
            LocationObject = locationObject;
            CreateInternalLocationText(locationText);
        }

        /// <summary>
        /// Handlers are accepted and dropped, so this event never fires and the location stays
        /// constant.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                //Only supporting vanilla constant navigation
            }
            remove
            {
                //Only supporting vanilla constant navigation
            }
        }

        public MultiLanguageString LocationText
        {
            get
            {
                return InternalLocationText;
            }
        }

        /// <summary>
        /// Orders by creation id, so earlier navigators sort first. Any other object, including
        /// null, causes an ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var castedObj = obj as HardwareFeedbackLocationNavigator;
            if (castedObj != null)
            {
                return CreationId.CompareTo(castedObj.CreationId);
            }
            throw new ArgumentException(string.Format("The compare target object is not of type {0}.",
                typeof(HardwareFeedbackLocationNavigator).Name), "obj");
        }

        bool ILocationNavigator.CanGoto(IWorkingContext workingContext)
        {
            if (LocationObject == null)
            {
                return false;
            }
            // Navigation is possible only while the object's persistence is open and the object is
            // neither deleted nor being deleted.
            if (!LocationObject.Persistence.IsOpen || LocationObject.IsDeleted || LocationObject.IsDeleting)
            {
                return false;
            }
            return true;
        }

        public void Goto(IWorkingContext workingContext, IMessageCell info)
        {
        }

        private void CreateInternalLocationText(string locationText)
        {
            // A null or empty text falls back to the object's core name. That name becomes an
            // empty string when there is no object or no core attributes.
            InternalLocationText = new MultiLanguageString(!string.IsNullOrEmpty(locationText) ? locationText : GetLocationObjectCoreName());
        }

        private string GetLocationObjectCoreName()
        {
            if(LocationObject != null)
            {
#pragma warning disable S4065
                ICoreAttributes ca = LocationObject.GetCoreAttributes(true);
#pragma warning restore S4065
                if (ca != null)
                {
                    return ca.Name;
                }
            }

            return string.Empty;
        }
    }
}
