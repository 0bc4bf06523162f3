/*
 * Describes one problem found while comparing types. It is either a text problem with a category
 * or, from the parameterless constructor, an Undef problem with empty category and text. Both
 * constructors start with ShouldBeLogged set, and that is the only property that can change later.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    internal class TypeCompareProblem
    {
        public bool IsUndefProblem { get; }
        public bool ShouldBeLogged { get; set; }
        public string Category { get; }
        public string Text { get; }

        public TypeCompareProblem(string category, string text)
        {
            ShouldBeLogged = true;
            Category = category;
            Text = text;
            IsUndefProblem = false;
        }

        public TypeCompareProblem()
        {
            ShouldBeLogged = true;
            Category = string.Empty;
            Text = string.Empty;
            IsUndefProblem = true;
        }
    }
}
