using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using ICoreContext = Siemens.Automation.ObjectFrame.ICoreContext;

namespace Siemens.Welrator.RSE.Logic.BusinessLogic
{
    /// <summary>
    /// Location navigator that jumps to a section of the RSE settings of a PLC.
    /// </summary>
    public class RSELocationNavigator : ILocationNavigator, IComparable
    {

        private readonly IWorkingContext m_WorkingContext;
        private readonly MultiLanguageString m_LocationText;
        private readonly string m_sPLCObjectId;
        private readonly bool m_xWithGoto;
        private readonly RseSection m_RseSection;
        private readonly List<EventHandler> m_ListChangedEvent;

        /// <summary>
        /// The order here matters because entries are picked by the integer value of RseSection.
        /// Each later entry is a sub-section under "sec_RseTopHeader".
        /// </summary>
        private static readonly string[] m_RseSections = new[] {
            "sec_RseTopHeader",
            "sec_RseTopHeader.sec_RseGeneralSettingsHeader",
            "sec_RseTopHeader.sec_RseAlarmEventsHeader",
            "sec_RseTopHeader.sec_RseDiagnosticSupportHeader",
            "sec_RseTopHeader.sec_RseDiagnosticModulesHeader"
    };

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RSELocationNavigator"/> class.
        /// </summary>
        /// <param name="workingContext">Working context.</param>
        /// <param name="sPLCObjectId">Station object ID.</param>
        /// <param name="rseSection">RSE section.</param>
        public RSELocationNavigator(IWorkingContext workingContext, string sPLCObjectId, RseSection rseSection = RseSection.None)
        {
            m_WorkingContext = workingContext;
            m_sPLCObjectId = sPLCObjectId;
            // "RSE" is a resource key. It is resolved through the assembly's file name and the
            // base name of the General resources.
            m_LocationText = new MultiLanguageString("RSE",
                Path.GetFileNameWithoutExtension(this.GetType().Assembly.CodeBase),
                Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
            m_ListChangedEvent = new List<EventHandler>();
            // if RseSection is RseSection.None, then Goto is disabled
            m_xWithGoto = !(rseSection == RseSection.None);
            m_RseSection = rseSection;
        }

        #endregion

        #region Virtual Interface of ILocationNavigator

        /// <summary>
        /// Determines whether a goto is possible.
        /// </summary>
        /// <param name="workingContext">Working context.</param>
        /// <returns><c>true</c> if a section was given; otherwise, <c>false</c>.</returns>
        public bool CanGoto(IWorkingContext workingContext)
        {
            return m_xWithGoto;
        }

        #endregion

        #region Public events
        /// <summary>
        /// Occurs when changed.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                m_ListChangedEvent.Add(value);
            }
            remove
            {
                m_ListChangedEvent.Remove(value);
            }
        }
        #endregion

        #region Public Virtual Interface of ILocationNavigator

        /// <summary>
        /// Executes a goto.
        /// </summary>
        /// <param name="wc">Working context.</param>
        /// <param name="info">Message info.</param>
        public void Goto(IWorkingContext wc, IMessageCell info)
        {
            if (wc == null)
            {
                throw new ArgumentNullException(nameof(wc));
            }

            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // The argument checks above run first, so null arguments throw even when goto is
            // disabled.
            if (!m_xWithGoto)
            {
                return;
            }

            // A null, empty or unparsable station id ends the goto silently, with no error shown.
            if (GetParsedObjectId(out ObjectId stationid) == false)
            {
                return;
            }

            ICoreContext coreContext = GetCoreContext();
            if (coreContext == null)
            {
                return;
            }

            ICoreObject stationCoreObject = coreContext.LookupInstance(stationid);
            ICommandProcessor commandProcessor = GetCmdProcessor();
            IDlc commandHandler = wc.DlcManager.Load("Siemens.Welrator.Rse.Gui.CommandHandler", false);

            // If any of the three lookups fails, the goto is dropped silently.
            if (commandHandler == null || stationCoreObject == null || commandProcessor == null)
            {
                return;
            }

            ICommand newCommand = commandProcessor.CreateCommand("Rse.Goto");
            newCommand.CommandObjects = new ArrayList(1) { stationCoreObject };
            // The integer value of m_RseSection indexes m_RseSections, so the enum order must
            // match the array order. A value outside 0..4 throws IndexOutOfRangeException. Only
            // sections other than None reach this line.
            newCommand.Arguments.Add("SectionName", m_RseSections[(int)m_RseSection]);
            // If the loaded handler does not implement ICommandTarget, `as` leaves the target
            // null.
            newCommand.CommandTarget = commandHandler as ICommandTarget;
            commandProcessor.Execute(newCommand);
        }

        /// <summary>
        /// Gets the location text.
        /// </summary>
        /// <value>The location text.</value>
        public MultiLanguageString LocationText
        {
            get { return m_LocationText; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Compares the object with this object.
        /// </summary>
        /// <param name="obj">Other object of type <see cref="RSELocationNavigator"/> to compare this object to.</param>
        /// <returns>-1 when this is smaller than the passed object. 0 when the objects are equal. 1 when this is larger than the passed object.</returns>
        public int CompareTo(object obj)
        {
            int compareResults = obj is null ? 1 : -1;
            // A null argument gives 1 and an object of another type gives -1 rather than an exception.
            if (obj is RSELocationNavigator deviceLocationNavigator)
            {
                compareResults = String.Compare(m_sPLCObjectId, deviceLocationNavigator.m_sPLCObjectId, StringComparison.InvariantCulture);
            }

            return compareResults;
        }

        #endregion

        private ICommandProcessor GetCmdProcessor()
        {
            // The cast to IServiceProvider throws InvalidCastException if the loaded business
            // logic object does not implement it.
            if ((m_WorkingContext.DlcManager.Load("Siemens.Welrator.Rse.Logic.Services.RseBusinessLogic") as IRseBusinessLogic) is IRseBusinessLogic rseBusinessLogic) { return ((IServiceProvider)rseBusinessLogic).GetService(typeof(ICommandProcessor)) as ICommandProcessor; } else { return null; }
        }

        private ICoreContext GetCoreContext()
        {
            // Without a working context there is no core context, and Goto then stops before
            // looking up the station.
            if (m_WorkingContext != null)
            {
                return m_WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext") as ICoreContext;
            }
            else
            {
                return null;
            }
        }

        private bool GetParsedObjectId(out ObjectId parsedObjectId)
        {
            ObjectId objectId;
            bool result = false;
            try
            {
                // An empty or null id never reaches ObjectId.Parse and yields ObjectId.Null with
                // false.
                if (!string.IsNullOrEmpty(m_sPLCObjectId))
                {
                    objectId = ObjectId.Parse(m_sPLCObjectId);
                    result = true;
                }
                else
                    objectId = ObjectId.Null;
            }
            catch (FormatException)
            {
                objectId = ObjectId.Null;
            }
            parsedObjectId = objectId;

            return result;
        }

        #region Object Overrides

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"></see> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object"/> is equal to this
        /// instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            bool result = false;

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null)
            {
                return false;
            }

            if (obj is RSELocationNavigator otherNavigator)
            {
                // Equality compares the working context by its ToString text, the location text in
                // invariant culture, the station id string, the goto flag and the section name.
                // GetHashCode concatenates the same values, so a field added here must be added
                // there too.
                result = m_WorkingContext.ToString() == otherNavigator.m_WorkingContext.ToString() &&
                         m_LocationText.ToString(CultureInfo.InvariantCulture) == otherNavigator.m_LocationText.ToString(CultureInfo.InvariantCulture) &&
                         m_sPLCObjectId == otherNavigator.m_sPLCObjectId &&
                         m_xWithGoto == otherNavigator.m_xWithGoto &&
                         m_RseSection.ToString() == otherNavigator.m_RseSection.ToString();
            }

            return result;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // This builds one string from the same fields Equals compares, so equal instances get
            // equal hash codes.
            return (m_WorkingContext.ToString() +
                    m_LocationText.ToString(CultureInfo.InvariantCulture) +
                    m_sPLCObjectId +
                    m_xWithGoto.ToString(CultureInfo.InvariantCulture) +
                    m_RseSection.ToString()).GetHashCode();
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==(RSELocationNavigator left, RSELocationNavigator right)
        {
            // Two nulls are equal. A null left operand never equals a non-null right operand.
            if (left is null)
            {
                return right is null;
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=(RSELocationNavigator left, RSELocationNavigator right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Implements the operator &lt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator <(RSELocationNavigator left, RSELocationNavigator right)
        {
            // A null left operand is smaller than any non-null right operand. Null < null is
            // false.
            if (left is not null)
            {
                return left.CompareTo(right) < 0;
            }

            return right is not null;
        }

        /// <summary>
        /// Implements the operator &lt;=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator <=(RSELocationNavigator left, RSELocationNavigator right)
        {
            // A null left operand is always <= the right operand, including null.
            if (left is null)
            {
                return true;
            }

            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Implements the operator &gt;.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator >(RSELocationNavigator left, RSELocationNavigator right)
        {
            // A null left operand is never greater than anything.
            if (left is null)
            {
                return false;
            }

            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Implements the operator &gt;=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator >=(RSELocationNavigator left, RSELocationNavigator right)
        {
            // A null left operand is >= only a null right operand.
            if (left is not null)
            {
                return left.CompareTo(right) >= 0;
            }

            return right is null;
        }
        #endregion

    }
}
