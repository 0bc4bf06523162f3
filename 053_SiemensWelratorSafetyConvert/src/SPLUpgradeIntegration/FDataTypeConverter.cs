namespace Siemens.Welrator.Safety.Convert.SPLUpgradeIntegration
{
    using System; 
    using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
    using FE=Siemens.Welrator.FPlus.FEngine.Interface.Model;
    using SM=Siemens.Welrator.Safety.Model;
    using SI=Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// <see cref="IDataTypeConverter"/> which handles the conversion of FIDBD6 or FBDB5 objects.
    /// </summary>
    internal class FDataTypeConverter : IDataTypeConverter
    {
        /// <summary>
        /// The spl data type converter.
        /// </summary>
        private readonly IDataTypeConverter m_SplDataTypeConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="FDataTypeConverter" /> class.
        /// </summary>
        /// <param name="splDataTypeConverter">Plugin provided spl data type converter.</param>
        public FDataTypeConverter(IDataTypeConverter splDataTypeConverter)
        {
            this.m_SplDataTypeConverter = splDataTypeConverter;     
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value to convert.</param>
        /// <returns>The spl value.</returns>
        public object Convert(object value)
        {
            // A null value is returned without reaching the inner converter.
            if (value == null)
            {
                return null;
            }

            // The match is on the full type name, not the type itself, so a derived type or a type
            // with a different full name falls to the default case and is passed through
            // unchanged.
            switch (value.GetType().FullName)
            {
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.ArrayOfKeys":
                    value = Convert((FE::ArrayOfKeys)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.FKeyStructure":
                    value = Convert((FE::FKeyStructure)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.ArrayOfCompilerSelectorElements":
                    value = Convert((FE::ArrayOfCompilerSelectorElements)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.ArrayOfCompilerSelectorElementsBuffer":
                    value = Convert((FE::ArrayOfCompilerSelectorElementsBuffer)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.ArrayOfUnsignedBytes":
                    value = Convert((FE::ArrayOfUnsignedBytes)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.ArrayOfKeysBuffer":
                    value = Convert((FE::ArrayOfKeysBuffer)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.ArrayOfUnsignedBytesBuffer":
                    value = Convert((FE::ArrayOfUnsignedBytesBuffer)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeFixedBSignatureType":
                    // The value is rebuilt from its integer value as the safety interface's enum before
                    // being handed to the inner converter.
                    value = ConvertEnum<FE::FailsafeFixedBSignatureType, SI::FailsafeFixedBSignatureType>((FE::FailsafeFixedBSignatureType)value);
                    break;
                case "Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeBSignatureType":
                    value = ConvertEnum<FE::FailsafeBSignatureType, SI::FailsafeBSignatureType>((FE::FailsafeBSignatureType)value);
                    break;
                default: break;
            }

            // Every value, mapped or not, finally goes through the plugin-provided converter.
            return this.m_SplDataTypeConverter.Convert(value);
        }

        /// <summary>
        /// Converts the specified f value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Converted value.</returns>
        private static SM.ArrayOfUnsignedBytes Convert(FE.ArrayOfUnsignedBytes value)
        {
            // The bytes are copied into a new array, so the result does not share storage with the
            // source.
            return new SM.ArrayOfUnsignedBytes(value.ToArray());
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value.</param>
        /// <returns>Converted value.</returns>
        private static SM.ArrayOfKeys Convert(FE.ArrayOfKeys value)
        {
            // Each key is converted through the FKeyStructure overload, and the order is kept.
            return new SM.ArrayOfKeys(value.Select(Convert).ToArray());
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value.</param>
        /// <returns>Converted value.</returns>
        private static SM.FKeyStructure Convert(FE.FKeyStructure value)
        {
            return new SM.FKeyStructure(value.Key);
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value.</param>
        /// <returns>Converted value.</returns>
        private static SM.ArrayOfCompilerSelectorElements Convert(FE.ArrayOfCompilerSelectorElements value)
        {
            // The buffer types are copied into an array of exactly Count elements before mapping;
            // CopyTo starting at index 0 fills it completely.
            var selectorElements = new FE.CompilerSelectorElement[value.Count];
            value.CopyTo(selectorElements, 0);
            return new SM.ArrayOfCompilerSelectorElements(selectorElements.Select(Convert).ToArray());
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value.</param>
        /// <returns>Converted value.</returns>
        private static SM.ArrayOfCompilerSelectorElementsBuffer Convert(FE.ArrayOfCompilerSelectorElementsBuffer value)
        {
            var selectorElements = new FE.CompilerSelectorElement[value.Count];
            value.CopyTo(selectorElements, 0);
            return new SM.ArrayOfCompilerSelectorElementsBuffer(selectorElements.Select(Convert).ToArray());
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value.</param>
        /// <returns>Converted value.</returns>
        private static SM.CompilerSelectorElement Convert(FE.CompilerSelectorElement value)
        {
            return new SM.CompilerSelectorElement(value.CallName, value.CompilerSelector);
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value.</param>
        /// <returns>Converted value.</returns>
        private static SM.ArrayOfKeysBuffer Convert(FE.ArrayOfKeysBuffer value)
        {
            var keys = new FE.FKeyStructure[value.Count];
            value.CopyTo(keys, 0);
            return new SM.ArrayOfKeysBuffer(keys.Select(Convert).ToArray());
        }

        /// <summary>
        /// Converts the specified F value.
        /// </summary>
        /// <param name="value">The F value.</param>
        /// <returns>Converted value.</returns>
        private static SM.ArrayOfUnsignedBytesBuffer Convert(FE.ArrayOfUnsignedBytesBuffer value)
        {
            // Unlike the other buffers, the bytes need no element conversion and go straight into
            // the target type.
            var bytes = new byte[value.Count];
            value.CopyTo(bytes, 0);
            return new SM.ArrayOfUnsignedBytesBuffer(bytes);
        }

        /// <summary>
        /// Converts the enum.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <typeparam name="TTarget">The type of the target.</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>Converted value.</returns>
        private static TTarget ConvertEnum<TSource, TTarget>(TSource value)
        {
            // ToInt32 throws OverflowException for enum values outside the Int32 range, for
            // example ones backed by uint above int.MaxValue.
            int intVal = System.Convert.ToInt32(value);
            // Enum.ToObject accepts integer values with no named member, so an undefined number is
            // kept rather than rejected.
            return (TTarget)Enum.ToObject(typeof(TTarget), intVal);
        }
    }
}
