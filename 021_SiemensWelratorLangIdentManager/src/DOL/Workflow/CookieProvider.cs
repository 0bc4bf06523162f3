/*
 * Issues integer cookie values from a BaseCookieProvider and wraps each one in an
 * IdentManagerCookie bound to the owning ident manager. Each value is also recorded in one list
 * per registration mode, so callers can later ask which mode a cookie was issued for. Every query
 * first checks that the cookie belongs to this provider's ident manager. ReturnCookie unregisters
 * the cookie object and hands its value back to the base provider. Only if that hand-back succeeds
 * does it drop the value from the object map and the mode lists.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    internal sealed class CookieProvider
    {
		#region Private members
		// Cookies of IdentManagerRegistrationType types.
		private readonly IList<int> m_UsedReadStoredDataCookies;
        private readonly IList<int> m_UsedEventingNotAffectedCookies;
        private readonly IList<int> m_UsedEventingEnabledCookies;
        private readonly IList<int> m_UsedEventStopperCookies;
        /// <summary>
        /// Maps each issued cookie value to its wrapper object; CreateCookieObject adds to it and
        /// ReturnCookie removes from it, keyed by the same int.
        /// </summary>
        private readonly IDictionary<int,IdentManagerCookie> m_UsedCookieObjects;
        private readonly IBaseIdentManagerPrivate m_IdentManager;
        private readonly BaseCookieProvider m_BaseCookieProvider;
        #endregion

        #region Public properties 
        /// <summary>
        /// Counts every value the base provider has in use, so it can exceed the sum of the four
        /// mode counts when a mode matches none of the switch cases.
        /// </summary>
        public int Count => m_BaseCookieProvider.UsedCookies.Count; 
        public int ReadStoredDataCookieCount => m_UsedReadStoredDataCookies.Count; 
        public int EventingNotAffectedCookieCount => m_UsedEventingNotAffectedCookies.Count; 
        public int EventingCookieCount => m_UsedEventingEnabledCookies.Count; 
        public int EventStopperCookieCount => m_UsedEventStopperCookies.Count;
		#endregion

		#region Constructors 
		public CookieProvider(IBaseIdentManagerPrivate identManager)
        {
            m_UsedReadStoredDataCookies = new List<int>();
            m_UsedEventingNotAffectedCookies = new List<int>();
            m_UsedEventingEnabledCookies = new List<int>();
            m_UsedEventStopperCookies = new List<int>();
            m_UsedCookieObjects = new PEDictionary<int, IdentManagerCookie>();
            m_IdentManager = identManager;
            m_BaseCookieProvider = new BaseCookieProvider();
        }
		#endregion

		#region Public Methods

		/// <summary>
		/// Cookies created here use EventingEnabled and pass forUnregister false, unlike the
		/// default of true on GetNewCookie.
		/// </summary>
		public DOLExternal.Workflow.IIdentManagerCookie GetNewCookieForNotSrv() => GetNewCookie(registerMode: DOLExternal.Workflow.IdentManagerRegisterMode.EventingEnabled, forUnregister: false);

		public DOLExternal.Workflow.IIdentManagerCookie GetNewCookie(DOLExternal.Workflow.IdentManagerRegisterMode registerMode, bool forUnregister = true)
        {
            int cookieValue = m_BaseCookieProvider.GetNewCookie();

            // A mode outside these four cases still gets a value and a cookie object but is added
            // to no list, so every Is...Cookie query returns false for it.
            switch (registerMode)
            {
                case DOLExternal.Workflow.IdentManagerRegisterMode.ReadStoredData:
                    m_UsedReadStoredDataCookies.Add(cookieValue);
                    break;

                case DOLExternal.Workflow.IdentManagerRegisterMode.EventingNotAffected:
                    m_UsedEventingNotAffectedCookies.Add(cookieValue);
                    break;

                case DOLExternal.Workflow.IdentManagerRegisterMode.EventingEnabled:
                    m_UsedEventingEnabledCookies.Add(cookieValue);
                    break;

                case DOLExternal.Workflow.IdentManagerRegisterMode.EventStopperLegacy:
                    m_UsedEventStopperCookies.Add(cookieValue);
                    break;
            }

            return CreateCookieObject(cookieValue, forUnregister);
        }

        /// <summary>
        /// Validation runs before the lookup, so a foreign cookie, or one whose manager is gone,
        /// throws rather than returning false.
        /// </summary>
        public bool IsReadStoredDataCookie(DOLExternal.Workflow.IIdentManagerCookie cookie)
        {
            this.ValidateCookie(cookie);
            return (m_UsedReadStoredDataCookies.Contains(cookie.CookieValue));
        }

        public bool IsEventingNotAffectedCookie(DOLExternal.Workflow.IIdentManagerCookie cookie)
        {
            this.ValidateCookie(cookie);
            return (m_UsedEventingNotAffectedCookies.Contains(cookie.CookieValue));
        }

        public bool IsEventingCookie(DOLExternal.Workflow.IIdentManagerCookie cookie)
        {
            this.ValidateCookie(cookie);
            return (m_UsedEventingEnabledCookies.Contains(cookie.CookieValue));
        }

        public bool IsEventStopperCookie(DOLExternal.Workflow.IIdentManagerCookie cookie)
        {
            this.ValidateCookie(cookie);
            return (m_UsedEventStopperCookies.Contains(cookie.CookieValue));
        }

        public void ValidateCookie(DOLExternal.Workflow.IIdentManagerCookie cookie)
        {
            // The casts to object force a reference comparison, bypassing any overloaded == on the
            // ident manager type; a null owner is checked first, so it gets its own message.
            if ((object)cookie.IdentManager == null)
            {
                throw new Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException("Cookie does not own an IdentManager (already disposed)");
            }
            else if ((object)cookie.IdentManager != (object)m_IdentManager)
            {
                throw new Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException("Cookie does not belong to this IdentManager");
            }
        }

       

        public bool ReturnCookie(DOLExternal.Workflow.IIdentManagerCookie cookieObject)
        {
            this.ValidateCookie(cookieObject);
            
            // The cast means only IdentManagerCookie instances can be returned; Unregister yields
            // the int value used for every lookup below.
            int cookie = ((IdentManagerCookie)cookieObject).Unregister();

            // If the base provider rejects the value, the map and lists stay untouched and false
            // is passed back to the caller.
            bool returned = m_BaseCookieProvider.ReturnCookie(cookie);

            if (returned)
            {
                m_UsedCookieObjects.Remove(cookie);

                // avoid memory leaks and keep track of enabled cookies
                if (m_UsedReadStoredDataCookies.Contains(cookie))
                {
                    // Each list is checked, although GetNewCookie adds a value to at most one of
                    // them.
                    m_UsedReadStoredDataCookies.Remove(cookie);
                }
                if (m_UsedEventingNotAffectedCookies.Contains(cookie))
                {
                    m_UsedEventingNotAffectedCookies.Remove(cookie);
                }
                if (m_UsedEventingEnabledCookies.Contains(cookie))
                {
                    m_UsedEventingEnabledCookies.Remove(cookie);
                }
                if (m_UsedEventStopperCookies.Contains(cookie))
                {
                    m_UsedEventStopperCookies.Remove(cookie);
                }
            }

            return returned;
        }

        public override string ToString()
        {
            // With 3 values in use and 2 free, this yields "Used cookies: 3 Free cookies: 2 {"
            // followed by the type name and "}".
            return ("Used cookies: " + m_BaseCookieProvider.UsedCookies.Count.ToString() +
                    " Free cookies: " + m_BaseCookieProvider.FreeCookies.Count.ToString() +
                    " {" + this.GetType().ToString() + "}");
        }
		#endregion

		#region Private Methods

		/// <summary>
		/// No caller here passes clientIdentification, so it stays null for every cookie created
		/// through GetNewCookie.
		/// </summary>
		private DOLExternal.Workflow.IIdentManagerCookie CreateCookieObject(int cookieValue, bool forUnregister, object clientIdentification = null)
        {
            IdentManagerCookie newCookieObject = new IdentManagerCookie(m_IdentManager, cookieValue, forUnregister, clientIdentification);
            m_UsedCookieObjects.Add(cookieValue, newCookieObject);
            return newCookieObject;
        }
		#endregion
	}
}
