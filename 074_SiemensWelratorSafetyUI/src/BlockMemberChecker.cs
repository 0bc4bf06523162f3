/*
 * Relays each add, delete and change of an IMemberDataView as one MemberChanged event, passing the
 * original sender and arguments through unchanged. Handlers are attached in the constructor and
 * removed by Dispose, which must be called to detach them.
 */
using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.UI
{
    internal class BlockMemberChecker : IDisposable
    {
        private readonly IMemberDataView m_MemberDataView;

        internal event MemberDataViewChangedHandler MemberChanged;

        /// <summary>
        /// A null memberDataView throws NullReferenceException at the first subscription.
        /// </summary>
        internal BlockMemberChecker(IMemberDataView memberDataView)
        {
            m_MemberDataView = memberDataView;

            m_MemberDataView.Added += OnMemberDataViewChanged;
            m_MemberDataView.Deleted += OnMemberDataViewChanged;
            m_MemberDataView.Changed += OnMemberDataViewChanged;
        }

        private void OnMemberDataViewChanged(object sender, SingleEventArgs e)
        {
            MemberChanged?.Invoke(sender, e);
        }

        public void Dispose()
        {
            m_MemberDataView.Added -= OnMemberDataViewChanged;
            m_MemberDataView.Deleted -= OnMemberDataViewChanged;
            m_MemberDataView.Changed -= OnMemberDataViewChanged;
        }

        internal delegate void MemberDataViewChangedHandler(object sender, SingleEventArgs e);
    }
}
