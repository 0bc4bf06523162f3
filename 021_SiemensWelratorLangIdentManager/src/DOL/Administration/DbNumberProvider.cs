/*
 * Holds one unsigned DB number, fixed when the object is built, and returns that same value from
 * every GetDbNumber call.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
    internal class DbNumberProvider : Interfaces.IDbNumberProvider
    {
        private readonly uint m_DbNumber;
        internal DbNumberProvider(uint dbNumber)
        {
            this.m_DbNumber = dbNumber;
        }

        public uint GetDbNumber()
        {
            return this.m_DbNumber;
        }
    }
}
