using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// A variable with one main element and optional extra elements. Elements keeps the main
    /// element at m_MainElementIndex among the extras.
    /// </summary>
    internal class Variable<TIdent>
    {
        private IList<IFunctionalElement> m_AdditionalElementList;
        private readonly IFunctionalElement m_Element;
        private int m_MainElementIndex;

        /// <summary>
        /// Die Liste der Elemente, denen zusätzliche Elemente angehängt werden sollen.
        /// </summary>
        private IList<IFunctionalElement> AdditionalElementList
        {
            get
            {
                if (m_AdditionalElementList == null)
                {
                    m_AdditionalElementList = new List<IFunctionalElement>();
                }
                return m_AdditionalElementList;
            }
        }

        /// <summary>
        /// Der Name der Variable
        /// </summary>
        public TIdent Name { get; }

        /// <summary>
        /// Fügt der Variablen zusätzliche Elemente hinzu
        /// </summary>
        /// <param name="functionalElements">Eine beliebige Menge von zusätzlichen Elementen</param>
        /// <param name="index">Das Index, an dem diese eingefügt werden sollen. Eine Einfügung kann dann an vorher hinzugefügte Elemente stattfinden</param>
        public void AddElement(IFunctionalElement functionalElements, int index)
        {
            // Extras are placed relative to the main element, so one must exist first.
            if (m_Element == null)
            {
                throw new InvalidOperationException("Tried to insert additional elements to a variable which has no main element defined");
            }

            // The index counts positions in the combined list, main element included. Example:
            // main at 0 and an insert at 0 move main to 1, giving [a, main]. A later insert at 2
            // is stored at 1, giving [a, main, b].
            if (m_MainElementIndex >= index)
            {
                m_MainElementIndex++;
            }
            else
            {
                index--;
            }

            AdditionalElementList.Insert(index, functionalElements);
        }

        /// <summary>
        /// Das Element, in welchem sich der Schritt, der diese
        /// Variable verwendet, sich befinden soll.
        /// z.B. das ToElement des Transition wenn dies der erste Operand in den In-Parameterr des Steps ist.
        /// </summary>
        public IFunctionalElement Element => m_Element;

        public bool HasElement => m_Element != null;

        /// <summary>
        /// Alle gespeicherten Elemente der Variablen
        /// </summary>
        public IEnumerable<IFunctionalElement> Elements
        {
            get
            {
                if (m_AdditionalElementList == null)
                {
                    // Without extras this yields the single main element, which is null when no
                    // element was given.
                    return new[] { m_Element };
                }
                else
                {
                    // The result is a copy, so changes to it do not reach the stored list.
                    var functionalElements = m_AdditionalElementList.ToList();
                    functionalElements.Insert(m_MainElementIndex, m_Element);
                    return functionalElements;
                }
            }
        }

        /// <summary>
        /// Falls true:
        /// Die Variable wurde von der Converterlibrary bereits bei fCPU hinzugefügt, und muss für die FunctionalSignatur nicht nochmals hinzugefügt werden
        /// </summary>
        public bool IsAdded { get; }

        public Variable(TIdent name, IFunctionalElement element, bool isAdded)
        {
            Name = name;
            m_Element = element;
            IsAdded = isAdded;
        }
    }

    /// <summary>
    /// Maps identifiers to variables. Adding an existing identifier replaces the earlier variable.
    /// </summary>
    internal class VariablesScope<TKey>
    {
        private readonly IDictionary<TKey, Variable<TKey>> m_VariableElements;

        /// <summary>
        /// Konstruktor
        /// </summary>
        internal VariablesScope()
        {
            m_VariableElements = new Dictionary<TKey, Variable<TKey>>();
        }

        /// <summary>
        /// Fügt eine Variable zum Scope hinzu
        /// </summary>
        /// <param name="variableIdent">Der Bezeichner der Variable</param>
        /// <param name="element">Das Funktionale Element</param>
        public Variable<TKey> AddVariable(TKey variableIdent, IFunctionalElement element, bool isAdded)
        {
            var variable = new Variable<TKey>(variableIdent, element, isAdded);
            // The indexer overwrites an existing entry instead of throwing on a duplicate key.
            m_VariableElements[variableIdent] = variable;
            return variable;
        }

        /// <summary>
        /// Hier wird eine Variable über ihren Namen (in DB.Variable oder Datenstruktur.Feld) angefragt.
        /// </summary>
        /// <param name="variableIdent">
        /// Der Bezeichner der Variablen
        /// </param>
        /// <returns></returns>
        public Variable<TKey> GetVariableElement(TKey variableIdent)
        {
            Variable<TKey> variable;
            m_VariableElements.TryGetValue(variableIdent, out variable);
            // A missing key and a stored null are both reported as not found.
            if (variable == null)
            {
                throw new FunctionalSignatureCalculationException($"The requested variable '{variableIdent}' was not found in the current scope");
            }
            return variable;
        }

        /// <summary>
        /// Hier wird abgefragt ob die Variable vorhanden ist. Falls ja wird diese zurück gegeben.
        /// </summary>
        /// <param name="variableIdent"></param>
        /// <param name="variable"></param>
        /// <returns></returns>
        public bool TryGetVariableElement(TKey variableIdent, out Variable<TKey> variable)
        {
            variable = null;
            // The key is checked first, so GetVariableElement cannot throw here.
            if (m_VariableElements.ContainsKey(variableIdent))
            {
                variable = GetVariableElement(variableIdent);
                return true;
            }
            return false;
        }
    }
}
