/*
 * Hands out positive integer cookies starting at 1 and takes them back for reuse. Issued cookies
 * sit in UsedCookies, and returned ones below the highest issued value wait in FreeCookies, so the
 * two lists together cover 1 to N without gaps. GetNewCookie reuses the first free entry before
 * growing N, and ReturnCookie shrinks N when the top cookie comes back.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    using System.Collections.Generic;

    internal sealed class BaseCookieProvider
    {
        private const int s_CookieOffset = 1; // Start at 1, because node with cookie 0 is reserved as root

        private readonly IList<int> m_UsedCookies = new List<int>();
        private readonly IList<int> m_FreeCookies = new List<int>();


        public int Count { get { return this.UsedCookies.Count; } }

        public IList<int> UsedCookies
        {
            get { return this.m_UsedCookies; }
        }

        public IList<int> FreeCookies
        {
            get { return this.m_FreeCookies; }
        }


        public int GetNewCookie()
        {
            int cookie;
            if (this.FreeCookies.Count > 0)
            {
                cookie = this.FreeCookies[0];
                this.FreeCookies.Remove(cookie);
            }
            else
            {
                // With no free entries the used cookies are exactly 1..Count, so Count + 1 is the
                // next unused value; for example, used {1,2,3} gives 4.
                cookie = this.UsedCookies.Count + s_CookieOffset;
            }

            this.UsedCookies.Add(cookie);

            return cookie;
        }

        public bool ReturnCookie(int cookie)
        {

            if (this.UsedCookies.Contains(cookie))
            {
                this.UsedCookies.Remove(cookie);

                // This is true only when the returned cookie was the highest one issued: with used
                // {1,2,4} and free {3}, returning 4 leaves 2 + 1 == 4 - 1. The loop then drops the
                // free cookies directly below it, here 3, so the next new cookie is 3 again.
                if ((this.UsedCookies.Count + this.FreeCookies.Count) == cookie - s_CookieOffset)
                {
                    if (this.UsedCookies.Count == 0) { this.FreeCookies.Clear(); }
                    else
                    {
                        if (this.FreeCookies.Count > 0)
                        {
                            for (int i = cookie - s_CookieOffset - 1; i >= this.UsedCookies.Count; --i)
                            {
                                if (!this.FreeCookies.Contains(i + 1)) { break; }
                                this.FreeCookies.Remove(i + 1);
                            }
                        }
                    }
                }
                else
                {
                    if (this.UsedCookies.Count == 0) { this.FreeCookies.Clear(); }
                    else { this.FreeCookies.Add(cookie); }
                }
                return true;
            }
            // An unknown or already returned cookie is rejected, and neither list changes.
            return false;
        }

        public override string ToString()
        {
            return "Used cookies: " + this.UsedCookies.Count + " Free cookies: " + this.FreeCookies.Count + " {" + this.GetType().ToString() + "}";
        }
    }
}
