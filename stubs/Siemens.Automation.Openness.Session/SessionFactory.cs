// Stand-in for the host framework: Siemens.Automation.Openness.Session class SessionFactory, which hands out the session
// permission of a working context (one per working context; the host's sessions are public ones).
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Automation.Openness.Session
{
    public static class SessionFactory
    {
        private static readonly ConditionalWeakTable<IWorkingContext, SessionPermission> s_Permissions = new ConditionalWeakTable<IWorkingContext, SessionPermission>();

        /// <summary>
        /// The session permission of the working context; when it has none yet, a new one if <paramref name="create"/>, else null.
        /// </summary>
        public static SessionPermission CreateSessionPermissionInstance(IWorkingContext workingContext, bool create)
        {
            if (workingContext == null)
            {
                return null;
            }
            return create
                ? s_Permissions.GetValue(workingContext, _ => new SessionPermission(PublicationLevel.Public))
                : (s_Permissions.TryGetValue(workingContext, out SessionPermission permission) ? permission : null);
        }
    }
}
