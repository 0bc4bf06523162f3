/*
 * Holds one functional-signature record for a library element; the constructor checks its inputs
 * once and stores them in properties with private setters, so no other class can change them
 * afterwards.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using System;
    
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public class LibElementFunctionalSignature : ILibElementFunctionalSignature
    {
        public string ExtName { get; private set; }
        public string SourceOperandType { get; private set; }
        public string DestinationOperandType { get; private set; }
        public bool EnoIsEnabled { get; private set; }
        public uint FunctionalSignatureValue { get; private set; }

        public LibElementFunctionalSignature(string extName, uint functionalSignatureValue, bool enoIsEnabled,
            string sourceOperandType, string destinationOperandType)
        {
            if(extName == null) {
                throw new ArgumentNullException("extName");
            }
            ExtName = extName;
            FunctionalSignatureValue = functionalSignatureValue;
            EnoIsEnabled = enoIsEnabled;
            // Enum.IsDefined with a string compares it against the TypeClass member names,
            // case-sensitively; a null or empty operand type skips the check and is stored as
            // given, so readers must expect null or empty here.
            if(!string.IsNullOrEmpty(sourceOperandType) && !Enum.IsDefined(typeof(TypeClass), sourceOperandType)) {
                throw new InvalidOperationException("The given operandtype enum value does not exist! " + sourceOperandType);
            }
            SourceOperandType = sourceOperandType;
            if(!string.IsNullOrEmpty(destinationOperandType) && !Enum.IsDefined(typeof(TypeClass), destinationOperandType)) {
                throw new InvalidOperationException("The given operandtype enum value does not exist! " + destinationOperandType);
            }
            DestinationOperandType = destinationOperandType;
        }
    }
}
