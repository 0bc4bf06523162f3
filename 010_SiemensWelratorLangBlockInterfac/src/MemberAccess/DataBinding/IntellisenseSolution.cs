/*
 * Represents one autocomplete candidate whose value is a type name string, built either from a
 * bare name or from a supported type plus the filtered list it was chosen from. The display data
 * is created on first access: a container exposing a single read-only TypeName property through
 * one adapter that holds the name fixed at creation. IsIntermediate compares the name with the
 * filtered types to decide whether the candidate is still unfinished.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding {
    internal sealed class IntellisenseSolution : IAutoCompleteSolution {
        private readonly string m_TypeName;
        private readonly IList<ISupportedType> m_FilteredTypes;
        private readonly ISupportedType m_Type;
        private IntellisenseSolution.SolutionPropertyContainer m_PropertyContainer;

        /// <summary>
        /// With this constructor the filtered list and the supported type stay null, so
        /// IsIntermediate returns true unless the name is recognised as a reference-to-array form.
        /// </summary>
        public IntellisenseSolution(string typeName) {
            this.m_TypeName = typeName;
        }

        /// <summary>
        /// The name is taken from the first available source: the type's own non-empty TypeName,
        /// then the external object's name, then the operand type rendered as text.
        /// </summary>
        public IntellisenseSolution(IList<ISupportedType> types, ISupportedType supportedType) {
            this.m_FilteredTypes = types ?? throw new ArgumentNullException(nameof(types));
            this.m_Type = supportedType ?? throw new ArgumentNullException(nameof(supportedType));
            if (!string.IsNullOrEmpty(supportedType.TypeName)) {
                this.m_TypeName = supportedType.TypeName;
            } else if (supportedType.ExternalObject != null) {
                // Names of external objects that are not library elements are passed through
                // QuoteBlockName; library element names are used unchanged.
                this.m_TypeName = !supportedType.ExternalObject.IsLibElement() ? TypeDataUtilities.QuoteBlockName(supportedType.ExternalObject.GetName()) : supportedType.ExternalObject.GetName();
            } else {
                this.m_TypeName = OperandTypeUtilites.AsString(supportedType.OperandType, true, true);
            }
        }

        IPropertyContainer IAutoCompleteSolution.DisplayData {
            get {
                // The container is created on the first read and cached, so later reads return the
                // same instance.
                return (IPropertyContainer)this.m_PropertyContainer ?? (IPropertyContainer)(this.m_PropertyContainer = new IntellisenseSolution.SolutionPropertyContainer(this));
            }
        }

        bool IAutoCompleteSolution.IsIntermediate {
            get {
                string baseTypeName;
                string prefix;
                // IsRefToArray splits the name into a prefix and a base type name; only that base
                // name is compared with the filtered types.
                if (IntellisenseHelper.IsRefToArray(this.m_TypeName, out prefix, out baseTypeName)) {
                    if (baseTypeName != string.Empty) {
                        foreach (ISupportedType filteredType in (IEnumerable<ISupportedType>)this.m_FilteredTypes) {
                            // The match ignores case and only tests the end of each filtered name,
                            // so a filtered name of "Int" matches a base name of "int", and so
                            // does any longer name ending in "int".
                            if (filteredType.TypeName.EndsWith(baseTypeName, StringComparison.InvariantCultureIgnoreCase))
                                return false;
                        }
                    }
                } else if (this.m_FilteredTypes != null && this.m_FilteredTypes.Contains(this.m_Type) && this.m_TypeName != "REF_TO " && this.m_TypeName != "Array[0..1] of ")
                    return false;
                // True is reached in these cases: no filtered type ends with the base name, the
                // base name is empty, the type is not in the filtered list, or the name is exactly
                // one of the bare texts "REF_TO " or "Array[0..1] of ".
                return true;
            }
        }

        object IAutoCompleteSolution.Solution {
            get {
                // The chosen value is the plain type name string, the same text shown through the
                // TypeName property.
                return (object)this.m_TypeName;
            }
        }

        public override string ToString() {
            return "IntellisenseSolution for: " + this.m_TypeName;
        }

        private sealed class SolutionPropertyContainer : IPropertyContainer {
            private readonly IList<string> m_SolutionPropertyNames;
            private SolutionPropertyContainer.SolutionPropertyAdapter m_Adapter;
            private readonly IntellisenseSolution m_Solution;

            public SolutionPropertyContainer(IntellisenseSolution solution) {
                this.m_Solution = solution;
                // TypeName is the only property, so index 0 of this list is the one the adapter
                // uses.
                this.m_SolutionPropertyNames = (IList<string>)new List<string> {
          "TypeName"
        };
            }

            public IList<string> Properties {
                get {
                    return this.m_SolutionPropertyNames;
                }
            }

            public IPropertyAdapter this[string name] {
                get {
                    // Only TypeName exists, so one adapter is built on the first lookup and
                    // returned for every name passed in.
                    return (IPropertyAdapter)this.m_Adapter ?? (IPropertyAdapter)(this.m_Adapter = new SolutionPropertyContainer.SolutionPropertyAdapter(this, this.m_SolutionPropertyNames[0], this.m_Solution.m_TypeName));
                }
            }

            public event EventHandler ObjectChanged;

            /// <summary>
            /// The adapter reports itself as browsable, enabled and read-only. Its value is copied
            /// from the solution when the adapter is built.
            /// </summary>
            private sealed class SolutionPropertyAdapter : IPropertyAdapter, IServiceProvider {
                private readonly string m_Value;
                private readonly IPropertyContainer m_Container;

                public SolutionPropertyAdapter(
                  IPropertyContainer propContainer,
                  string propName,
                  string propValue) {
                    this.m_Container = propContainer;
                    this.PropertyName = propName;
                    this.m_Value = propValue;
                }

                public bool Browsable {
                    get {
                        return true;
                    }
                }

                public bool Enable {
                    get {
                        return true;
                    }
                }

                public string PropertyName { get; }

                public object PropertyOwner {
                    get {
                        return (object)this.m_Container;
                    }
                }

                public Type PropertyType {
                    get {
                        return typeof(string);
                    }
                }

                public object PropertyValue {
                    get {
                        return (object)this.m_Value;
                    }
                    // Writes are discarded, in keeping with ReadOnly returning true.
                    set {
                    }
                }

                public bool ReadOnly {
                    get {
                        return true;
                    }
                }

                public void SetValueWithoutCommand(object value) {
                }

                public TypeConverter TypeConverter {
                    get {
                        return (TypeConverter)null;
                    }
                }

                public object TypeEditor {
                    get {
                        return (object)null;
                    }
                }

                public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

                /// <summary>
                /// Returns null for every service type.
                /// </summary>
                public object GetService(Type serviceType) {
                    return (object)null;
                }
            }
        }
    }
}
