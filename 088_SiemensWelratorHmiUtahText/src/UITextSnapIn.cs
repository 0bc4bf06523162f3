/*
 * Registers the snap-in for UI text objects and its view, which sets up language columns, the
 * default sort order and culture handling. The snap-in passes the UI text object type and the
 * UITextView type to its base. The view builds a LanguageColumnProvider that maps the workbench
 * frame's possible cultures to language numbers. It sorts by the language column of the current UI
 * culture and tells the provider when the UI culture changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Design;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using static Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Grid;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;

using Siemens.Welrator.Hmi.Utah.OS.Trigger;
using Siemens.Welrator.Hmi.Utah.OS.TextList;

using DataColumn = System.Data.DataColumn;
using HorzAlign = System.Drawing.StringAlignment;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    #region class UITextSnapIn
    [UtahSnapIn]
    [UtahLocal]
    public class UITextSnapIn : BaseTextSnapIn
    {
        #region construction/initialization
        public UITextSnapIn() : base(TypeResolver.UITextObject, typeof(UITextView))
        {
        }

        #endregion
 
    }
    #endregion   

    #region class UITextView
    public class UITextView : BaseTextView
    {
        #region construction/initialization
        public UITextView() : base(TypeResolver.UITextObject)
        {
        }
        #endregion

        #region template methods overrides
        protected override string AutoTestId
        {
            // Fixed identifier returned for automated tests of this view.
            get { return "E9604AEE-64A1-4ee8-B298-50815E44F076"; }
        }
        /// <summary>
        /// Returns null when no workbench frame service is available.
        /// </summary>
        protected override LanguageColumnProvider InitLanguageColumnProvider()
        {
            LanguageColumnProvider provider = null;

            IWorkbenchFrame frame = UtahApplication.SnapinContext.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
            if (frame != null)
            {
                // set language columns
                System.Globalization.CultureInfo[] cultures = frame.PossibleCultures;

                System.Collections.Generic.IDictionary<string, int> supportedLanguages =
                       new Dictionary<string, int>(cultures.Length);

                // Cultures with no matching language object are left out of the map.
                foreach (System.Globalization.CultureInfo cultureInfo in cultures)
                {
                    ILanguage language = LanguageManager.GetHmiObject(cultureInfo.Name) as ILanguage;
                    if (language != null)
                    {
                        supportedLanguages[cultureInfo.Name] = language.LanguageNumber;
                    }
                }

                // The name of the current UI culture is passed as the reference language.
                provider = new LanguageColumnProvider(grid, snapIn.Context, TextManager, supportedLanguages, Thread.CurrentThread.CurrentUICulture.Name);

            }

            return provider;
        }

        /// <summary>
        /// Example: if the current UI culture maps to language number 3, the result is "Language3
        /// ASC"; with no matching language the result is an empty string.
        /// </summary>
        protected override string GetDefaultSorterString()
        {
            string sortexpression = string.Empty;

            ILanguage  lang = LanguageManager.GetHmiObject(Thread.CurrentThread.CurrentUICulture.Name) as ILanguage;
            if (lang != null)
            {
                sortexpression = string.Format("Language{0} ASC", lang.LanguageNumber);
            }

            return sortexpression;
        }

        protected override void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            // Expects languageColumnProvider to be set; the provider gets the new reference
            // language before the base handling runs.
            languageColumnProvider.ReferenceLanguageChanged(Thread.CurrentThread.CurrentUICulture.Name);

            base.OnCultureChanged(sender, args);
        }
        #endregion
    }
    #endregion
}
