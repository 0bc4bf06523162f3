namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides integer cookies. Returned cookies are reused before new ones are created.
    /// When the highest cookie is returned, the free cookies directly below it are dropped as well.
    /// </summary>
    internal sealed class BaseCookieProvider
    {
        #region Fields

        private const int s_CookieOffset = 1;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the cookies that are currently in use.
        /// </summary>
        public IList<int> UsedCookies { get; } = new List<int>();

        /// <summary>
        /// Gets the free cookies that can be used anytime.
        /// </summary>
        public IList<int> FreeCookies { get; } = new List<int>();
        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets a new cookie and marks this as used.
        /// </summary>
        /// <returns>Returns a cookie that differs from all other used cookies.</returns>
        public int GetNewCookie()
        {
            int newCookie;
            if (this.FreeCookies.Count > 0)
            {
                // Takes the earliest returned cookie still in the list, not necessarily the
                // lowest.
                newCookie = this.FreeCookies[0];
                this.FreeCookies.Remove(newCookie);
            }
            else
            {
                // Free being empty means the used cookies are exactly 1 to Count, so Count + 1 is
                // the next unused cookie.
                newCookie = this.UsedCookies.Count + s_CookieOffset;
            }

            this.UsedCookies.Add(newCookie);

            return newCookie;
        }

        /// <summary>
        /// This means that we don't need the cookie any longer. Returning a cookie marks this as not used.
        /// </summary>
        /// <param name="cookie">This cookie can be used again.</param>
        /// <returns>Returns true if the cookie was used.</returns>
        public bool ReturnCookie(int cookie)
        {
            if (this.UsedCookies.Contains(cookie))
            {
                bool tailCase;
                this.UsedCookies.Remove(cookie);
                // After the removal, used plus free counts equal cookie - 1 only if the returned
                // cookie was the highest one handed out. This relies on the issued cookies always
                // being exactly 1 to Used.Count + Free.Count.
                tailCase = this.UsedCookies.Count + this.FreeCookies.Count == cookie - 1;

                if (tailCase)
                {
                    // With nothing in use, every free cookie is trailing, so all of them are
                    // dropped and numbering restarts at 1.
                    if (this.UsedCookies.Count == 0)
                    {
                        this.FreeCookies.Clear();
                    }
                    else
                    {
                        if (this.FreeCookies.Count > 0)
                        {
                            // Walks down from cookie - 1 and drops each free cookie until it
                            // reaches the first used one. Example: used {1,2,4}, free {3};
                            // returning 4 removes 3, leaving used {1,2} and free empty.
                            for (int i = cookie - 1 - 1; i >= this.UsedCookies.Count; i--)
                            {
                                if (!this.FreeCookies.Contains(i + 1))
                                {
                                    break;
                                }

                                this.FreeCookies.Remove(i + 1);
                            }
                        }
                    }
                }
                else
                {
                    if (this.UsedCookies.Count == 0)
                    {
                        this.FreeCookies.Clear();
                    }
                    else
                    {
                        // A cookie below the highest cannot be dropped without leaving a gap, so
                        // it is kept for reuse.
                        this.FreeCookies.Add(cookie);
                    }
                }

                return true;
            }

            return false;
        }

        public override string ToString() => "Used cookies: " + this.UsedCookies.Count + " Free cookies: " + this.FreeCookies.Count + " " + "{" + this.GetType() + "}";
        #endregion Methods
    }
}
