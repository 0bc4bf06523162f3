/*
 * Carries a CultureInfoX together with an Action value as event data. Both are set once in the
 * constructor and exposed read-only, and LanguageName reads the culture's Name on every access.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    #region LanguageEventArgs
    internal class LanguageEventArgs : EventArgs
    {
        private CultureInfoX culture;
        private Action action;

        public LanguageEventArgs(CultureInfoX culture, Action action)
        {
            this.action = action;
            this.culture = culture;
        }

        public string LanguageName
        {
            get { return this.culture.Name; }
        }

        public CultureInfoX Culture
        {
            get { return this.culture; }
        }

        public Action Action
        {
            get { return this.action; }
        }
    }
    #endregion
}
