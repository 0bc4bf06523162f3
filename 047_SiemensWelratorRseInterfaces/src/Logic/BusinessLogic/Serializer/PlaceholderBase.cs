/*
 * Abstract base with no state; each subclass supplies a placeholder id, a prefix, a GUI name and
 * an internal name.
 */
namespace Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer
{
	public abstract class PlaceholderBase 
	{
        public abstract string PlaceholderId
        {
            get;
        }

        public abstract string GetPrefix();

        public abstract string GetGuiName();

        public abstract string GetInternalName();
	}
}
