/*
 * One shared object counts search hits and remembers the last found object. Reset clears both,
 * each AddFound increments the count, and HasFound stays true until the next Reset.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace
{
    public class FoundState
    {
        public static readonly FoundState m_Instance = new FoundState();
        private int Counter;

        private FoundState() { }

        public static FoundState Instance()
        {
            return m_Instance;
        }

        public void Reset()
        {
            Counter = 0;
            LastFoundObject = null;
        }

        /// <summary>
        /// Counts a hit but keeps the previously stored LastFoundObject unchanged.
        /// </summary>
        public void AddFound()
        {
            ++Counter;
        }

        public void AddFound(object foundObject)
        {
            ++Counter;
            LastFoundObject = foundObject;
        }

        public bool HasFound
        {
            get { return Counter > 0; }
        }

        public object LastFoundObject { set; get; }
    }
}
