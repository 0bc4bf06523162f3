/*
 * Keeps an ordered list of functional signature elements with a checksum and reports every change
 * through one ObjectChanged event. Setting CheckSum, adding an element, or any held element
 * raising its own ObjectChanged all raise the list's event. Two lists are equal when checksums
 * match and elements match in the same order. Dispose detaches from all elements and empties the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData
{
    internal class KnowHowProtectedFunctionalSignatureElementList : IKnowHowProtectedFunctionalSignatureElementList, IEquatable<IKnowHowProtectedFunctionalSignatureElementList>, IDisposable
    {
        /// <summary>
        ///   Property for CheckSum.
        /// </summary>
        uint m_CheckSum;
        public uint CheckSum 
        {
            get
            {
                return m_CheckSum;
            }

            set
            {
                m_CheckSum = value;
                // Raised on every assignment, even when the value is unchanged.
                ObjectChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddFunctionalSignature(string name, uint identifyValue, uint systemIdentifyValue, string functionalElementType)
        {
            if(name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (functionalElementType == null)
            {
                throw new ArgumentNullException("functionalElementType");
            }

            // Only nulls are rejected; a name already in the list is added again as a separate
            // element.
            var element = new KnowHowProtectedFunctionalSignatureElement(name, identifyValue, systemIdentifyValue, functionalElementType);
            // This subscription makes element edits bubble up through Element_ObjectChanged;
            // Dispose removes it.
            element.ObjectChanged += Element_ObjectChanged;
            m_FunctionalSignatures.Add(element);
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ObjectChanged;

        public IEnumerable<IKnowHowProtectedFunctionalSignatureElement> FunctionalSignatures
        {
            get
            {
                return m_FunctionalSignatures;
            }
        }
        public bool Equals(IKnowHowProtectedFunctionalSignatureElementList other)
        {
            if (other != null)
            {
                if (other.CheckSum.Equals(this.CheckSum))
                {
                    // Order matters: the same elements in a different order make the lists
                    // unequal.
                    return other.FunctionalSignatures.SequenceEqual(this.FunctionalSignatures);
                }
            }
            return false;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as IKnowHowProtectedFunctionalSignatureElementList);
        }
        public override int GetHashCode()
        {
            // Equal lists share checksum and count, so hashes agree; for example checksum 5 with 3
            // elements gives 5 ^ 3 = 6.
            return this.CheckSum.GetHashCode() ^ m_FunctionalSignatures.Count.GetHashCode();
        }
        public void Dispose()
        {
            foreach (var element in m_FunctionalSignatures)
            {
                element.ObjectChanged -= Element_ObjectChanged;
            }
            m_FunctionalSignatures.Clear();
        }

        void Element_ObjectChanged(object sender, EventArgs e)
        {
            // The sender becomes this list, so subscribers cannot tell which element changed.
            ObjectChanged?.Invoke(this, EventArgs.Empty);
        }

        private readonly List<KnowHowProtectedFunctionalSignatureElement> m_FunctionalSignatures = new List<KnowHowProtectedFunctionalSignatureElement>();
    }
}
