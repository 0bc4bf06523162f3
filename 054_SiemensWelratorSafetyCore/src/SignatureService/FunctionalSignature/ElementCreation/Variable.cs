/*
 * Tracks one variable and the ordered functional elements that represent it: a main element plus
 * an optional list of additional ones. The combined order, exposed by Elements, inserts the main
 * element into the additional list at m_MainElementIndex. The insert methods keep that index
 * consistent when new elements go before or after the main element.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	using System.Collections.Generic;
	using System.Linq;

	using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

	internal class Variable<TIdent>
	{
		private IList<IFunctionalElement> m_AdditionalElementList;
		private IFunctionalElement m_Element;
		private int m_MainElementIndex;

		private IList<IFunctionalElement> AdditionalElementList
		{
			get { return this.m_AdditionalElementList ?? (this.m_AdditionalElementList = new List<IFunctionalElement>()); }
		}

		public TIdent Name { get; }

		public object CallParameter {get; }

		public bool HasCallParameter
		{
			get { return this.CallParameter != null; }
		}

		public void AddElement(IFunctionalElement functionalElements, int index)
		{
			if (this.m_Element == null)
			{
				throw new System.InvalidOperationException("Tried to insert additional elements to a variable which has no main element defined");
			}

			// The index is a position in the combined sequence. With the main element at 0 and no
			// extras, index 0 moves the main element to 1 and gives Elements [new, main]. Index 1
			// is decremented to list slot 0 instead, giving [main, new].
			if (this.m_MainElementIndex >= index)
			{
				this.m_MainElementIndex++;
			}
			else
			{
				index--;
			}

			this.AdditionalElementList.Insert(index, functionalElements);
		}

		public void AddElements(IEnumerable<IFunctionalElement> functionalElements, int index)
		{
			if (this.m_Element == null)
			{
				throw new System.InvalidOperationException("Tried to insert additional elements to a variable which has no main element defined");
			}

			// element index starts at 1, list index at 0
			if (this.m_MainElementIndex >= index)
			{
				// With Elements [a, main] (main index 1), inserting [x, y] at 0 moves the main
				// index to 3 and yields [x, y, a, main].
				this.m_MainElementIndex += functionalElements.Count();
			}
			else
			{
				index--;
			}

			foreach (var functionalElement in functionalElements)
			{
				this.AdditionalElementList.Insert(index++, functionalElement);
			}
		}

		public void ExchangeElement(IFunctionalElement oldFunctionalElement, IFunctionalElement newFunctionalElement)
		{
			// test if its the main element
			if (this.m_Element == oldFunctionalElement)
			{
				this.m_Element = newFunctionalElement;
			}
			else
			{
				// if not is should be in the list
				var x = 0;
				// If the old element is absent, x ends at the list count and RemoveAt throws
				// ArgumentOutOfRangeException.
				foreach (var functionalElement in this.AdditionalElementList)
				{
					if (functionalElement == oldFunctionalElement)
					{
						break;
					}

					x++;
				}

				this.AdditionalElementList.RemoveAt(x);
				this.AdditionalElementList.Insert(x, newFunctionalElement);
			}
		}

		public IFunctionalElement Element
		{
			get { return this.m_Element; }
		}

		public bool HasElement
		{
			get { return this.m_Element != null; }
		}

		public IEnumerable<IFunctionalElement> Elements
		{
			get
			{
				if (this.m_AdditionalElementList == null)
				{
					// Without additional elements the sequence is just the main element, even when
					// that element is null.
					return new[] { this.m_Element };
				}

				// A copy is made so that inserting the main element does not change the stored
				// list.
				var elements = this.AdditionalElementList.ToList();
				elements.Insert(this.m_MainElementIndex, this.m_Element);
				return elements;
			}
		}

		public bool IsAdded { get; }

		public Variable(TIdent name, IFunctionalElement element, bool isAdded)
		{
			this.Name = name;
			this.m_Element = element;
			this.IsAdded = isAdded;
		}

		public Variable(TIdent name, IFunctionalElement element, bool isAdded, object callParameter)
		{
			this.Name = name; 
			this.m_Element = element;
			this.IsAdded = isAdded;

			this.CallParameter = callParameter;
		}
	}
}
