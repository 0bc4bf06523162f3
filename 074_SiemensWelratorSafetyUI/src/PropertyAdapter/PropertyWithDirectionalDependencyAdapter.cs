/*
 * Produces a read-only string that addresses one of four arrays of a named communication. It
 * combines the name from one partner adapter, the current direction from a second partner adapter,
 * and a fixed direction given at construction. The getter reads both partners on every call, so
 * the text is never cached. Whenever either partner raises PropertyChanged, the same event
 * arguments are passed on to this adapter's listeners. OnDispose detaches both handlers so the
 * partners stop calling back into this instance.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
    using System;

    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

    /// <summary>
    /// Provides an IO channel name in context of a specific communication direction.
    /// </summary>
    internal class PropertyWithDirectionalDependencyAdapter : CommunicationAdapterBase
    {
        private bool m_IsDisposed;

        private IPropertyAdapter m_NameAdapter;
        private IPropertyAdapter m_DirectionAdapter;
        /// <summary>
        /// Fixed direction of the column this adapter serves. It picks the array pair, and the
        /// partner's current direction picks which array of that pair is used.
        /// </summary>
        private readonly Direction m_Direction;

        public PropertyWithDirectionalDependencyAdapter(IFCpu fCpu, IPropertyAdapter nameAdapter, IPropertyAdapter directionAdapter, string propertyName, Direction direction)
            : base(typeof(string), propertyName, fCpu)
        {
            // Both partners are checked for null and for their PropertyType before any handler is
            // attached, so a failed check leaves no subscription behind.
            if (nameAdapter == null)
            {
                throw new ArgumentNullException("nameAdapter");
            }
            if (directionAdapter == null)
            {
                throw new ArgumentNullException("directionAdapter");
            }
            if (nameAdapter.PropertyType != typeof(string))
            {
                throw new ArgumentException("nameAdapter ist not of the correct type.");
            }
            if (directionAdapter.PropertyType != typeof(Direction))
            {
                throw new ArgumentException("directionAdapter ist not of the correct type.");
            }

            m_NameAdapter = nameAdapter;
            m_DirectionAdapter = directionAdapter;
            m_Direction = direction;

            m_NameAdapter.PropertyChanged += PartnerAdapterChanged;
            m_DirectionAdapter.PropertyChanged += PartnerAdapterChanged;
        }

        public override object PropertyValue
        {
            get { return GetValueForDirectionalColumn((Direction)m_DirectionAdapter.PropertyValue); }
            set { PropertyValueSetNotAllowed(); }
        }

        public sealed override bool ReadOnly
        {
            get { return true; }
        }

        private void PartnerAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            OnPropertyChanged(e);
        }

        private string GetValueForDirectionalColumn(Direction direction)
        {
            // Example: with name Comm1, fixed direction Receive and partner direction Receive the
            // result is "Comm1".RCV_ARRAY[]; with partner direction Send it is
            // "Comm1".ACK_RCV_ARRAY[].
            return string.Format("\"{0}\".{1}", m_NameAdapter.PropertyValue, GetArrayName(direction));
        }

        private string GetArrayName(Direction direction)
        {
            // Switches on the fixed direction, not on the argument. A matching argument selects
            // the data array, and any other value selects the acknowledgement array of the same
            // pair. A fixed direction other than Receive or Send falls through to the exception.
            switch (m_Direction)
            {
                case Direction.Receive:
                    return (direction == Direction.Receive)
                        ? "RCV_ARRAY[]"
                        : "ACK_RCV_ARRAY[]";
                case Direction.Send:
                    return (direction == Direction.Send)
                        ? "SEND_ARRAY[]"
                        : "ACK_SEND_ARRAY[]";
            }

            throw new InvalidOperationException(string.Format("Unknown direction {0}", m_Direction));
        }

        protected override void OnDispose()
        {
            // The flag makes a second dispose a no-op. The references are cleared after
            // unsubscribing so the partners no longer hold this instance through their event
            // lists.
            if (!m_IsDisposed)
            {
                if (m_NameAdapter != null)
                {
                    m_NameAdapter.PropertyChanged -= PartnerAdapterChanged;
                    m_NameAdapter = null;
                }

                if (m_DirectionAdapter != null)
                {
                    m_DirectionAdapter.PropertyChanged -= PartnerAdapterChanged;
                    m_DirectionAdapter = null;
                }

                m_IsDisposed = true;
            }
        }
    }
}
