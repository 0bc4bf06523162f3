using System;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.StructureService;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    ///  General Operation attributes.
    /// </summary>
    public class IndirectAttributesOpns
    {
        #region Properties

        /// <summary>
        /// Gets or sets the width of the operand width.
        /// </summary>
        /// <value>
        /// The width of the operand width.
        /// </value>
        internal WidthOpns Width { get; set; }

        /// <summary>
        /// Gets or sets the Area.
        /// </summary>
        /// <value>
        /// The Area.
        /// </value>
        internal AreaOpns Area { get; set; }
        /// <summary>
        /// Indicates if operand area is defined or fixed due to memory area option.
        /// </summary>
        public bool IsAreaDefined { get; set; }


        /// <summary>
        /// Gets or sets the Register.
        /// </summary>
        /// <value>
        /// The Register.
        /// </value>
        public string Register { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is register defined.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is register defined; otherwise, <c>false</c>.
        /// </value>
        public bool IsRegisterDefined
        {
            get
            {
                // An empty Register attribute counts as not defined, so it is not written back on
                // export.
                return !string.IsNullOrEmpty(this.Register);
            }
        }

        /// <summary>
        /// Gets or sets the Bit Offset
        /// </summary>
        public uint BitOffset { get; set; }

        /// <summary>
        /// Indicates if operand BitOffset is defined.
        /// </summary>
        public bool IsBitOffsetDefined { get; set; }

        #endregion Properties

        /// <summary>
        /// Imports the specified XML reader.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentUId">The parent UID.</param>
        /// <returns>IndirectAttributesOpns</returns>
        /// <exception cref="ArgumentNullException"><paramref name="xmlReader"/>cannot be null/></exception>
        public static IndirectAttributesOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            IndirectAttributesOpns indirectAttributesOpns = new IndirectAttributesOpns();

            string sWidth = xmlReader.GetAttribute("Width");
            string sArea = xmlReader.GetAttribute("Area");
            // A missing attribute leaves Register null, which IsRegisterDefined treats the same as
            // empty.
            indirectAttributesOpns.Register = xmlReader.GetAttribute("Register");
            string sBitOffset = xmlReader.GetAttribute("BitOffset");

            // Width
            indirectAttributesOpns.Width = WidthOpnsMapper.StringToWidthOpns(sWidth, true);

            // BitOffset
            if (!string.IsNullOrEmpty(sBitOffset))
            {
                uint bitOffset;

                // Negative or fractional offsets such as "-1" or "2.5" fail uint parsing and throw
                // WrongType.
                if (uint.TryParse(sBitOffset, out bitOffset) == false)
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", "BitOffset", "uint", sBitOffset, parentUId);
                }

                indirectAttributesOpns.BitOffset = bitOffset;
                indirectAttributesOpns.IsBitOffsetDefined = true;
            }

            // Area
            if (!string.IsNullOrEmpty(sArea))
            {
                // IsAreaDefined is what export checks, so an Area left at its default is not
                // written unless the XML held one.
                indirectAttributesOpns.Area = AreaOpnsMapper.StringToAreaOpns(sArea);
                indirectAttributesOpns.IsAreaDefined = true;
            }

            return indirectAttributesOpns;
        }

        /// <summary>
        /// Fills the specified general indirect attributes.
        /// </summary>
        /// <param name="dependency">The create dependency.</param>
        /// <param name="operandData">The element representing the operand.</param>
        /// <param name="width">The width.</param>
        /// <param name="area">The area if any. Optional.</param>
        /// <param name="register">The register if any. optional</param>
        /// <returns>GeneralIndirectAttributes</returns>
        /// <exception cref="ArgumentNullException"><paramref name="operandData"/>cannot be null</exception>
        internal static IndirectAttributesOpns Fill(CreateDependency dependency, IOperandDataEOM operandData, Ident.OperandWidth width, Ident.OperandRange area = 0, string register = null)
        {
            if (operandData == null)
            {
                throw new ArgumentNullException(nameof(operandData));
            }

            IndirectAttributesOpns indirectAttributesOpns = new IndirectAttributesOpns();
            indirectAttributesOpns.Width = WidthOpnsMapper.OperandWidthToWidthOpns(width);
            // Zero means no area was given, so Area stays at its default and is not exported.
            if (area != 0)
            {
                indirectAttributesOpns.Area = AreaOpnsMapper.OperandRangeToAreaOpns(area);
                indirectAttributesOpns.IsAreaDefined = true;
            }

            if (!String.IsNullOrEmpty(register))
            {
                indirectAttributesOpns.Register = register;
            }

            if (operandData.OperandData?.Constant?.BitOffset != null)
            {
                // The cast to uint does not check range, so a negative offset would wrap to a
                // large value.
                indirectAttributesOpns.BitOffset = (uint)operandData.OperandData.Constant.BitOffset.Value;
                indirectAttributesOpns.IsBitOffsetDefined = true;
            }
            return indirectAttributesOpns;
        }

        /// <summary>
        /// Exports the specified xml writer.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        /// <param name="attributes">general indirect attributes</param>
        /// <exception cref="ArgumentNullException"><paramref name="xmlWriter"/>cannot be null</exception>
        /// <exception cref="ArgumentNullException"><paramref name="attributes"/>cannot be null</exception>
        public static void Export(XmlWriter xmlWriter, IndirectAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            if (attributes == null)
            {
                throw new ArgumentNullException(nameof(attributes));
            }

            // width
            xmlWriter.WriteAttributeString("Width", WidthOpnsMapper.WidthOpnsToString(attributes.Width));

            //area
            if (attributes.IsAreaDefined)
            {
                xmlWriter.WriteAttributeString("Area", AreaOpnsMapper.AreaOpnsToString(attributes.Area));
            }

            //Register
            if (attributes.IsRegisterDefined)
            {
                xmlWriter.WriteAttributeString("Register", attributes.Register);
            }

            // BitOffset
            if (attributes.IsBitOffsetDefined)
            {
                xmlWriter.WriteAttributeString("BitOffset", attributes.BitOffset.ToString());
            }
        }
    }
}
