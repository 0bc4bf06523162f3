/*
 * Immutable value describing one instruction parameter: its name, section, either a concrete type
 * or a template name, flag bits and cardinality. There are three constructors. The first takes
 * both a type and a template reference and does not check the name. The second is for typed
 * parameters with no template, and the third is for templated parameters, whose type is
 * NotYetTyped. Equality and the hash cover every property except TemplateCardinalityName. ToString
 * gives a compact text for diagnostics.
 */
#region Using Directives

using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

#endregion

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    [PublicUse]
    public struct PlcLibInstructionParam : IEquatable<PlcLibInstructionParam>
    {
        #region Fields

        /// <summary>
        /// IsRequired and IsVisibleInEditor each test one bit of these flags.
        /// </summary>
        private readonly PlcLibInstructionParamFlags m_Flags;

        #endregion

        #region Properties

        public string Name { get; }
        public TypeClass Type { get; }
        public Section Section { get; }
        public string TemplateParameterName { get; }
        public string TemplateCardinalityName { get; }
        public uint MinCardinality { get; }
        public uint MaxCardinality { get; }
        public bool IsRequired { get { return (m_Flags & PlcLibInstructionParamFlags.Mandatory) != 0; } }
        public bool IsVisibleInEditor { get { return (m_Flags & PlcLibInstructionParamFlags.S7_Visible) != 0; } }

        #endregion

        #region ctor

        /// <summary>
        /// This constructor sets type and template together and accepts a null or empty name. Note
        /// that section comes before type here, the reverse of the typed constructor.
        /// </summary>
        public PlcLibInstructionParam(string paramName, Section section, TypeClass type, string templateRef, PlcLibInstructionParamFlags flags, uint minCardinality = 1, uint maxCardinality = 1, string templateCardinalityName = "")
        {
            Name = paramName;
            Section = section;
            Type = type;
            TemplateParameterName = templateRef;
            m_Flags = flags;
            MinCardinality = minCardinality;
            MaxCardinality = maxCardinality;
            TemplateCardinalityName = templateCardinalityName;
        }

        /// <summary>
        /// Typed form: the name must be non-empty, and TemplateParameterName is null, so ToString
        /// prints the type.
        /// </summary>
        public PlcLibInstructionParam(string name, TypeClass type, Section section, PlcLibInstructionParamFlags flags = PlcLibInstructionParamFlags.None, uint minCardinality = 1u, uint maxCardinality = 1u, string templateCardinalityName = "")
        {
            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            Section = section;
            Type = type;
            TemplateParameterName = null;
            m_Flags = flags;
            MinCardinality = minCardinality;
            MaxCardinality = maxCardinality;
            TemplateCardinalityName = templateCardinalityName;
        }

        /// <summary>
        /// Templated form: the type starts as NotYetTyped and the parameter refers to the template
        /// by name.
        /// </summary>
        public PlcLibInstructionParam(string name, string tempName, Section section, PlcLibInstructionParamFlags flags = PlcLibInstructionParamFlags.None, uint minCardinality = 1u, uint maxCardinality = 1u, string templateCardinalityName = "")
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            Section = section;
            Type = TypeClass.NotYetTyped;
            TemplateParameterName = tempName;
            m_Flags = flags;
            MinCardinality = minCardinality;
            MaxCardinality = maxCardinality;
            TemplateCardinalityName = templateCardinalityName;
        }

        #endregion

        #region overrides

        public override string ToString()
        {
            // The section and name come first, then either the type or "  templ=" when a template
            // name is present.
            string s = string.Format("[{0}] {1}: ", Section, Name);
            if(string.IsNullOrEmpty(TemplateParameterName))
            {
                s += Type.AsString();
            }
            else
            {
                s += "  templ=" + TemplateParameterName;   
            }        
            // The flags appear only when at least one is set.
            if(m_Flags != PlcLibInstructionParamFlags.None)
            {
                s += "  [" + m_Flags + "]";
            }
            // A cardinality of exactly 1..1 is the default and is left out; for example, min 0 and
            // max 4 appends "  card=0..4".
            if(MinCardinality != 1 || MaxCardinality != 1)
            {
                s += "  card=" + MinCardinality + ".." + MaxCardinality;
            }
            return s;
        }        

        /// <summary>
        /// TemplateCardinalityName is not compared, so two parameters that differ only there are
        /// equal.
        /// </summary>
        public bool Equals(PlcLibInstructionParam other)
        {
            return
              Name == other.Name &&
              Type == other.Type &&
              Section == other.Section &&
              TemplateParameterName == other.TemplateParameterName &&
              m_Flags == other.m_Flags &&
              MinCardinality == other.MinCardinality &&
              MaxCardinality == other.MaxCardinality;
        }

        public override bool Equals(object obj)
        {
            return obj is PlcLibInstructionParam && Equals((PlcLibInstructionParam)obj);
        }

        public override int GetHashCode()
        {
            // Multiply-by-397 and XOR mixing relies on unchecked wrap-around when the products
            // overflow int.
            unchecked
            {
                int h0 = Name != null ? Name.GetHashCode() : 0;
                h0 = (h0 * 397) ^ (int)Type;
                h0 = (h0 * 397) ^ (int)Section;
                h0 = (h0 * 397) ^ 
                  (TemplateParameterName != null ? TemplateParameterName.GetHashCode() : 0);
                // Only the low eight bits of the flags enter the hash. Equal flags still give
                // equal hashes, so the hash stays consistent with Equals.
                h0 = (h0 * 397) ^ (byte)m_Flags;
                h0 = (h0 * 397) ^ (int)MinCardinality;
                h0 = (h0 * 397) ^ (int)MaxCardinality;
                return h0;
            }
        }

        public static bool operator ==(PlcLibInstructionParam x, PlcLibInstructionParam y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(PlcLibInstructionParam x, PlcLibInstructionParam y)
        {
            return !(x == y);
        }

        #endregion
    }
}
