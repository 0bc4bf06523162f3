/*
 * Holds the array indices and reference signs collected for one cross-reference access path. The
 * constructors start from an empty index array and an empty sign list and take any non-null
 * arguments in their place. The copy constructor deep-copies the jagged index array but shares the
 * source's sign list. HasReferences and IsLastElementADereference read the signs, and GetIndices
 * hands out the stored array itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    public class XRefIndexInformation
    {
        public IList<IecplXRefSupportUtil.RefSign> References { get; private set; }

        /// <summary>
        /// Jagged index array; an inner array may be null, and the copy constructor keeps it null.
        /// </summary>
        private int[][] m_Indices;

        public XRefIndexInformation() : this(null, null)
        {

        }

        public XRefIndexInformation(IList<IecplXRefSupportUtil.RefSign> referenceInformation) : this(null, referenceInformation)
        {

        }

        public XRefIndexInformation(int[][] indexInformation) : this(indexInformation, null)
        {

        }

        /// <summary>
        /// Null arguments leave the empty defaults in place, so both members are non-null after
        /// this constructor.
        /// </summary>
        public XRefIndexInformation(int[][] indexInformation, IList<IecplXRefSupportUtil.RefSign> referenceInformation)
        {
            InitXRefIndexInformation();

            if (indexInformation != null)
            {
                m_Indices = indexInformation;
            }

            if (referenceInformation != null)
            {
                References = referenceInformation;
            }
        }

        /// <summary>
        /// A null argument gives the same empty state as the default constructor.
        /// </summary>
        public XRefIndexInformation(XRefIndexInformation indexInformation)
        {
            if (indexInformation == null)
            {
                InitXRefIndexInformation();
            }
            else
            {
                if (indexInformation.GetIndices() != null)
                {
                    // Values are copied element by element, so later changes to the source's
                    // arrays do not show here. References, in contrast, ends up as the same list
                    // object as the source's.
                    m_Indices = new int[indexInformation.GetIndices().Length][];
                    for (int i = 0; i < indexInformation.GetIndices().Length; i++)
                    {
                        if (indexInformation.GetIndices()[i] != null)
                        {
                            m_Indices[i] = new int[indexInformation.GetIndices()[i].Length];
                            for (int j = 0; j < indexInformation.GetIndices()[i].Length; j++)
                            {
                                m_Indices[i][j] = indexInformation.GetIndices()[i][j];
                            }

                        }
                    }
                }

                if (indexInformation.References != null)
                {
                    References = indexInformation.References;
                }
            }
        }

        private void InitXRefIndexInformation()
        {
            m_Indices = new int[][] { };
            References = new List<IecplXRefSupportUtil.RefSign>();
        }

        public bool HasReferences()
        {
            if (References != null)
            {
                // Any sign whose value is not 0 counts as a reference, so a list holding only
                // zero-valued signs returns false.
                return References.Any(r => r != 0);
            }

            return false;
        }

        /// <summary>
        /// True when the final sign is Plain or Right; a null or empty list returns false.
        /// </summary>
        public bool IsLastElementADereference()
        {
            if ((References?.Count ?? 0) == 0)
            {
                return false;
            }
            var lastReference = References[(int)(References?.Count - 1)];
            return (lastReference == IecplXRefSupportUtil.RefSign.Plain || lastReference == IecplXRefSupportUtil.RefSign.Right);
        }

        /// <summary>
        /// Returns the stored array, not a copy, so a caller that changes it changes this object.
        /// </summary>
        public int[][] GetIndices()
        {
            return m_Indices;
        }
    }
}
