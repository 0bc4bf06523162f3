namespace Siemens.Welrator.Hmi.Utah.Text;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;

public class TextObjectCollectionAdapter : HmiObjectCollectionAdapter
{
    /// <summary>
    /// Stays null unless the manager is an ITextManager, and then only the base filter decides.
    /// </summary>
    private readonly ILanguageManager languageManager;

    /// <summary>
    /// When initializing this class the manager param is a TextManager, then the following languages are added in IsPartOfFilter
    /// </summary>
    public TextObjectCollectionAdapter(IHmiObjectManagerDataAccess manager, IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector)
        : base(manager, eventFilter, memberSelector)
    {
        if (manager is ITextManager textManager)
        {
            this.languageManager = textManager.LanguageManager;
        }
    }

    public TextObjectCollectionAdapter(IHmiObjectManagerDataAccess manager)
        : this(manager, null, null)
    {
    }

    public override bool IsPartOfFilter(string id)
    {
        // The language check below can only turn a base rejection into acceptance.
        bool retVal = base.IsPartOfFilter(id);

        // append if TextManager
        if (!retVal && CultureInfoX.IsCultureName(id) && this.languageManager != null)
        {
            // check if the hmi object with name id is a member of our languages collection
            ILanguage? language = this.languageManager.GetHmiObject(id) as ILanguage;
            if (language is not null)
            {
                // check if the StringFilter of our Languages collection contains the passed Language
                if (this.MemberSelector.GetFilter(typeof(StringFilter).FullName) is StringFilter languageIdFilter)
                {
                    // The filter holds column names built from the language number rather than the
                    // culture name, so language number 3 is matched as "Language3".
                    retVal = languageIdFilter.Contains($"Language{language.LanguageNumber}");
                }
                else
                {
                    // Without a StringFilter, culture ids the base filter rejects stay excluded.
                    retVal = false;
                }
            }
        }

        return retVal;
    }

    public override bool HasHierarchy => true;
}
