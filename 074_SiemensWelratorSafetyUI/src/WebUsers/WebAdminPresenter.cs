/*
 * Combines the web admin users from the offline and online sources into one sorted list, giving
 * each user an access right for each side. Both sources are read as soon as
 * GenerateWebAdminPresentations is called. Null names are dropped and each list is sorted with the
 * current-culture comparer. The two lists are then merged lazily in a single pass, with
 * UserMergeState holding one cursor per list. During enumeration the online source's
 * IsConnectionAvailable, set by its GetUsers, decides between the real online right and
 * NoOnlineConnection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Common.Online;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.WebUsers
{
    internal class WebAdminPresenter : IWebAdminPresenter
    {
        private readonly IWebAdminSource m_OfflineSource;
        private readonly IWebAdminSource m_OnlineSource;

        public WebAdminPresenter(IWebAdminSource offlineSource, IWebAdminSource onlineSource)
        {
            m_OfflineSource = offlineSource ?? throw new ArgumentNullException(nameof(offlineSource));
            m_OnlineSource = onlineSource ?? throw new ArgumentNullException(nameof(onlineSource));
        }

        public IEnumerable<IWebAdminPresentation> GenerateWebAdminPresentations()
        {
            // Sorting and merging must use this same comparer. If they ordered names differently,
            // the merge could miss a match and list the same user twice.
            var comparer = StringComparer.CurrentCulture;
            // Both GetUsers calls run now, but the merge body only runs when the caller iterates
            // the result.
            return MergeSortedUserLists(GetUsers(m_OfflineSource, comparer), GetUsers(m_OnlineSource, comparer), comparer);
        }

        private IEnumerable<IWebAdminPresentation> MergeSortedUserLists(List<string> offlineUsers, List<string> onlineUsers, StringComparer comparer)
        {
            var mergeState = new UserMergeState(offlineUsers, onlineUsers);
            // Runs until both cursors reach their sentinel. Example with a connection: offline [a,
            // c] and online [b, c] yield a (FAdmin, None), b (None, FAdmin) and c (FAdmin,
            // FAdmin). Without a connection, every online right becomes NoOnlineConnection.
            while ((mergeState.CurrentOfflineUser != null) || (mergeState.CurrentOnlineUser != null))
            {
                if (mergeState.CurrentOfflineUser == null)
                {
                    // Online-only user: not configured in the project. If no connection is
                    // available the online right is shown as NoOnlineConnection.
                    var adminAccessRight = m_OnlineSource.IsConnectionAvailable ? WebAdminAccessRight.FAdmin : WebAdminAccessRight.NoOnlineConnection;
                    yield return new WebAdminPresentation(mergeState.CurrentOnlineUser, WebAdminAccessRight.None, adminAccessRight);
                    mergeState.AdvanceOnlineUser();
                }
                else if (mergeState.CurrentOnlineUser == null)
                {
                    // Offline-only user: listed offline but not online, so with a connection the
                    // online right is None.
                    var adminAccessRight = m_OnlineSource.IsConnectionAvailable ? WebAdminAccessRight.None : WebAdminAccessRight.NoOnlineConnection;
                    yield return new WebAdminPresentation(mergeState.CurrentOfflineUser, WebAdminAccessRight.FAdmin, adminAccessRight);
                    mergeState.AdvanceOfflineUser();
                }
                else
                {
                    // The smaller name is emitted first, which keeps the output sorted. Names the
                    // comparer rates equal count as the same user.
                    int comp = comparer.Compare(mergeState.CurrentOfflineUser, mergeState.CurrentOnlineUser);
                    if (comp < 0)
                    {
                        var adminAccessRight = m_OnlineSource.IsConnectionAvailable ? WebAdminAccessRight.None : WebAdminAccessRight.NoOnlineConnection;
                        yield return new WebAdminPresentation(mergeState.CurrentOfflineUser, WebAdminAccessRight.FAdmin, adminAccessRight);
                        mergeState.AdvanceOfflineUser();
                    }
                    else if (comp == 0)
                    {
                        // The user is on both sides, so both cursors advance and the user appears
                        // once. Duplicates within one list are not folded: offline [a, a] with
                        // online [a] gives one matched a, then one offline-only a.
                        var adminAccessRight = m_OnlineSource.IsConnectionAvailable ? WebAdminAccessRight.FAdmin : WebAdminAccessRight.NoOnlineConnection;
                        yield return new WebAdminPresentation(mergeState.CurrentOfflineUser, WebAdminAccessRight.FAdmin, adminAccessRight);
                        mergeState.AdvanceOfflineUser();
                        mergeState.AdvanceOnlineUser();
                    }
                    else
                    {
                        var adminAccessRight = m_OnlineSource.IsConnectionAvailable ? WebAdminAccessRight.FAdmin : WebAdminAccessRight.NoOnlineConnection;
                        yield return new WebAdminPresentation(mergeState.CurrentOnlineUser, WebAdminAccessRight.None, adminAccessRight);
                        mergeState.AdvanceOnlineUser();
                    }
                }
            }
        }

        /// <summary>
        /// Nulls are removed because null marks the end of a list in UserMergeState. A null name
        /// left in would end that list's part of the merge early.
        /// </summary>
        private List<string> GetUsers(IWebAdminSource source, StringComparer comparer)
        {
            var users = source.GetUsers();
            return users.Where(x => x != null).OrderBy(x => x, comparer).ToList();
        }

        /// <summary>
        /// Cursor pair over the two sorted lists. Advance may only be called while the current
        /// value is non-null, since moving past the sentinel indexes beyond the list.
        /// </summary>
        private class UserMergeState
        {
            private int m_OnlinePos;
            private int m_OfflinePos;

            public UserMergeState(List<string> offlineUsers, List<string> onlineUsers)
            {
                // Add sentinels to the comparisons do not need to check for list array bounds
                // ReSharper disable AssignNullToNotNullAttribute
                offlineUsers.Add(null);
                // The sentinels are appended to the lists passed in, which are the lists GetUsers
                // built.
                onlineUsers.Add(null);

                // ReSharper restore AssignNullToNotNullAttribute
                OfflineUsers = offlineUsers;
                OnlineUsers = onlineUsers;

                // First() cannot throw, because even an empty source list now holds the sentinel.
                // An empty list therefore starts with a null current user.
                CurrentOfflineUser = offlineUsers.First();
                CurrentOnlineUser = onlineUsers.First();
            }

            public string CurrentOnlineUser { get; private set; }

            public string CurrentOfflineUser { get; private set; }

            private List<string> OfflineUsers { get; }

            private List<string> OnlineUsers { get; }

            public void AdvanceOnlineUser()
            {
                m_OnlinePos++;
                CurrentOnlineUser = OnlineUsers[m_OnlinePos];
            }

            public void AdvanceOfflineUser()
            {
                m_OfflinePos++;
                CurrentOfflineUser = OfflineUsers[m_OfflinePos];
            }
        }
    }
}
