/*
 * Wraps an IMddProperties source so derived services can read typed metadata values that are
 * optional, defaulted, or required, with required reads throwing InvalidOperationException naming
 * the property and the source's ConfigObjectTypeName. The constructor and Update both store the
 * source and then call the virtual ReadProperties, so a derived class re-reads its values whenever
 * the source is replaced, while the controller target is fixed at construction. The range helpers
 * flatten range entries or a semicolon-separated range string into int lists, byte arrays,
 * MDDMinMax lists or a number-to-digit dictionary.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Basisklasse für alle MDD Service Klassen
    /// </summary>
    internal class MDDServiceBase
    {
        // Datenquelle für die MDD-Werte
        private IMddProperties m_MddProperties;
        
        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        /// <param name="mddProperties">Schnittstelle für MDD Wertezugriff</param>
        internal MDDServiceBase(IMddProperties mddProperties, ICoreObject controllerTarget = null)
        {
            // The check comes before the assignment so ReadProperties never runs against a null
            // source.
            if (mddProperties == null)
                throw new ArgumentNullException(nameof(mddProperties));

            this.ControllerTarget = controllerTarget;
            m_MddProperties = mddProperties;
            // This virtual call runs from the base constructor, so a derived override executes
            // before the derived constructor body has run.
            this.ReadProperties();
        }
        
        /// <summary>
        /// Updatet die MDD-Werte
        /// </summary>
        /// <param name="mddProperties">Schnittstelle für den MDD Wertezugriff</param>
        internal void Update(IMddProperties mddProperties)
        {
            if (mddProperties == null)
                throw new ArgumentNullException(nameof(mddProperties));
            // Only the source is replaced here; ControllerTarget keeps the value given at
            // construction.
            m_MddProperties = mddProperties;
            ReadProperties();
        }

        /// <summary>
        /// Set only by the constructor and null when no target was passed.
        /// </summary>
        protected ICoreObject ControllerTarget { get; }

        /// <summary>
        /// Meta Datennamen des Objektes
        /// </summary>
        protected string ConfigObjectTypeName
        {
            get
            {
                return m_MddProperties.ConfigObjectTypeName;
            }
        }

        protected bool TryGetMddProperty<T>(string propertyName, out T propertyValue)
        {
            return m_MddProperties.TryGetProperty<T>(propertyName, out propertyValue);
        }
        
        /// <summary>
        /// When the name is missing, defaultValue (default(T) unless given) is handed to the
        /// source's own GetPropertyOrDefault.
        /// </summary>
        protected T GetMddPropertyOrDefault<T>(string name, T defaultValue = default(T))
        {
            return m_MddProperties.GetPropertyOrDefault<T>(name, defaultValue);
        }
        
        protected T GetMddPropertyOrThrow<T>(string name)
        {
            T value;
            // A missing value becomes an exception whose message names both the property and the
            // source's type name.
            if (!TryGetMddProperty<T>(name, out value))
                throw new InvalidOperationException("Can't get " + name + " from " + m_MddProperties.ConfigObjectTypeName + "!");
            
            return value;
        }

        /// <summary>
        /// Ermittelt aus der MDD-Schnittstelle einen Wert von Typ <see cref="T"/>. Wenn der Wert nicht vorhanden ist aber ein Fallback
        /// existiert, wird der Wert aus dem Fallback geliefert. Ist beim Fallback ebenfalls kein Wert vorhanden dann wird ein Fehler geworfen
        /// </summary>
        /// <typeparam name="T">Typ des Wertes</typeparam>
        /// <param name="name">Name der Property an der MDD-Schnittstelle</param>
        /// <param name="fallbackName">Name des Fallbacks wenn ein Wert nicht vorhanden ist </param>
        /// <returns>Wert von Typ <see cref="T"/></returns>
        protected T GetMddPropertyOrFallbackOrThrow<T>(string name, string fallbackName)
        {
            // The fallback is read only when the primary name yields nothing, and only a missing
            // fallback throws, with fallbackName in the message.
            if(TryGetMddProperty<T>(name, out T value))
                return value;
            else
                return GetMddPropertyOrThrow<T>(fallbackName);
        }

        protected List<int> GetListFromRangeList(string element, bool mandatory)
        {
            List<int> values = new List<int>();

            // A missing property throws only when mandatory; otherwise the caller gets an empty
            // list.
            if (!TryGetMddProperty(element, out IList<IRangeEntry<int>> rangeList))
            {
                if (mandatory)
                {
                    throw new InvalidOperationException("Error getting " + element + " from " + m_MddProperties.ConfigObjectTypeName + "!");
                }
                return values;
            }

            foreach (var range in rangeList)
            {
                // Inverted ranges are skipped without error.
                if (range.MinValue > range.MaxValue)
                    continue;

                // Capacity grows by the inclusive count of the range, e.g. 3..5 adds 3 slots, so
                // the adds below do not reallocate repeatedly.
                values.Capacity += range.MaxValue - range.MinValue + 1;

                // Both bounds are included and values repeated across ranges are kept as
                // duplicates.
                for (var value = range.MinValue; value <= range.MaxValue; value++)
                    values.Add(value);
            }

            return values;
        }

        protected PEDictionary<int, int> GetListFromRangeListWithFloats(string element, bool mandatory)
        {
            PEDictionary<int, int> result = new PEDictionary<int, int>();

            if (!TryGetMddProperty(element, out string rangeStr))
            {
                if (mandatory)
                {
                    throw new InvalidOperationException("Error getting " + element + " from " + m_MddProperties.ConfigObjectTypeName + "!");
                }
                return result;
            }

            // Parts are separated by ';', each either "n" or "a-b", and each bound may carry ".d";
            // for "2.3-5" the result is 2→3, 3→0, 4→0, 5→0.
            string[] rangeArray = rangeStr.Split(';');

            foreach (string rangePart in rangeArray)
            {
                string minStr, maxStr;
                // -1 marks a bound that had no ".d" part.
                int minDigit = -1;
                int maxDigit = -1;

                if (rangePart.Contains("-"))
                {
                    // Only the first two pieces of the split are used as the bounds.
                    string[] minMaxArray = rangePart.Split('-');
                    minStr = minMaxArray[0].Trim();
                    maxStr = minMaxArray[1].Trim();
                }
                else
                {
                    minStr = maxStr = rangePart.Trim();
                }

                if (minStr.Contains("."))
                {
                    string[] minArray = minStr.Split('.');
                    minStr = minArray[0].Trim();
                    // int.Parse throws FormatException on a non-numeric digit part.
                    minDigit = int.Parse(minArray[1].Trim());
                }

                if (maxStr.Contains("."))
                {
                    string[] maxArray = maxStr.Split('.');
                    maxStr = maxArray[0].Trim();
                    maxDigit = int.Parse(maxArray[1].Trim());
                }

                int minNumber = int.Parse(minStr);
                int maxNumber = int.Parse(maxStr);

                for (int cntr = minNumber; cntr <= maxNumber; cntr++)
                {
                    int key = cntr;

                    // An endpoint digit overwrites whatever an earlier part stored for that
                    // number; a single "n.d" part takes this branch because min and max are equal.
                    if ((cntr == minNumber) && (minDigit != -1))
                    {
                        result[key] = minDigit;
                    }
                    else if ((cntr == maxNumber) && (maxDigit != -1))
                    {
                        result[key] = maxDigit;
                    }
                    else if (result.ContainsKey(key))
                    {
                        // A number already mapped to a non-zero digit cannot reappear as a plain
                        // member: for "4.2;3-5", 4 gets 2 and then throws as an interior value of
                        // 3-5, while a number mapped to 0 is left as it is.
                        if (result[key] != 0)
                        {
                            throw new InvalidOperationException("Error parsing " + element + " from " + m_MddProperties.ConfigObjectTypeName + "!");
                        }
                    }
                    else
                    {
                        // Numbers without a digit map to 0.
                        result[key] = 0;
                    }
                }
            }

            return result;
        }

        protected List<MDDMinMax> GetRangeList(string element)
        {
            // Unlike the list helpers there is no optional mode; a missing property always throws.
            var ranges = GetMddPropertyOrThrow<IList<IRangeEntry<int>>>(element);

            var intervalList = new List<MDDMinMax>(ranges.Count);

            intervalList.AddRange(ranges.Select(c => new MDDMinMax(c)));

            return intervalList;
        }

        protected byte[] GetByteListFromRangeList(string element, bool mandatory)
        {
            // A missing optional property yields an empty array.
            List<byte> values = new List<byte>(8);

            if (!TryGetMddProperty(element, out IList<IRangeEntry<byte>> rangeList))
            {
                if (mandatory)
                {
                    throw new InvalidOperationException("Error getting " + element + " from " + m_MddProperties.ConfigObjectTypeName + "!");
                }
            }
            else
            {
                foreach (var range in rangeList)
                {
                    // The counter is an int, not a byte, so a MaxValue of 255 ends the loop
                    // instead of wrapping; an inverted range adds nothing.
                    for (int value = range.MinValue; value <= range.MaxValue; value++)
                    {
                        values.Add((byte)value);
                    }
                }
            }

            return values.ToArray();
        }

        protected MDDMinMax GetRange(string element)
        {
            // Reads a single range entry and throws when it is absent.
            var range = GetMddPropertyOrThrow<IRangeEntry<int>>(element);

            return new MDDMinMax(range);
        }

        /// <summary>
        /// Liest die Eigenschaften des abgeleiteten Services
        /// </summary>
        public virtual void ReadProperties()
        { }
    }
}
