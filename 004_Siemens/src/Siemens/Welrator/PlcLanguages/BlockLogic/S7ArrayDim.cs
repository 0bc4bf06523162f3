using Siemens.Welrator.PlcLanguages.PLInterface;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This class is an implementation of IArrayDim for Use with S7 Hardware
    /// It is used to know the size of Array types, ArrayDims can stand on their own
    /// or be part of a linked list
    /// </summary>
    public class S7ArrayDim : IArrayDim
    {
        private bool m_DynamicBoundary;
        private int m_Begin;
        private int m_End;
        private IArrayDim m_Next;
        private string m_ErrorString;
        /// <summary>
        /// the string of the begin of symbolic constants
        /// </summary>
        private string m_BeginSymbolicConstantString;
        /// <summary>
        /// the string of the end of symbolic constants
        /// </summary>
        private string m_EndSymbolicConstantString;

        public string ErrorString
        {
            get { return m_ErrorString; }
            set { m_ErrorString = value; }
        }

        public bool DynamicBoundary
        {
            get { return m_DynamicBoundary; }
            set { m_DynamicBoundary = value; }
        }

        public int Begin
        {
            get { return m_Begin; }
            set { m_Begin = value; }
        }
        /// <summary>
        /// Beginning of Dimension (using Dimension Spec for a_Array).
        /// </summary>
        public string BeginSymbolicConstantString
        {
            get { return m_BeginSymbolicConstantString; }
            set { m_BeginSymbolicConstantString = value; }
        }
        /// <summary>
        /// End of Dimension (using Dimension Spec for a_Array).
        /// </summary>
        public int End
        {
            get { return m_End; }
            set { m_End = value; }
        }
        public string EndSymbolicConstantString
        {
            get { return m_EndSymbolicConstantString; }
            set { m_EndSymbolicConstantString = value; }
        }
        /// <summary>
        /// Next Arraydimension object
        /// </summary>
        public IArrayDim Next
        {
            get { return m_Next; }
            set { m_Next = value; }
        }
        /// <summary>
        /// returns the number of objects in list
        /// </summary>
        public ushort Count
        {
            get
            {
                ushort ret = 1;
                // Counts this node plus every node reachable through Next, so a single dimension
                // gives 1.
                for (IArrayDim curr = Next; curr != null; curr = curr.Next)
                    ret++;
                return ret;
            }
        }
        /// <summary>
        /// Same as IArrayDim but better known
        /// </summary>
        public ShortPair this[int i]
        {
            get
            {
                IArrayDim curr = this;
                // Walks i links forward and stops early if the list ends before that.
                while ((i > 0) && ((curr = curr.Next) != null))
                    i--;
                // A nonzero i means the list holds fewer than i+1 dimensions.
                if (i != 0) // This means next==null and we haven't fetched ALL In our loop
                    throw new System.ArgumentException("Something is wrong");
                return new ShortPair(curr.Begin, curr.End);
            }
        }
        public S7ArrayDim()
        {
            m_Next = null;
        }
    }
}
