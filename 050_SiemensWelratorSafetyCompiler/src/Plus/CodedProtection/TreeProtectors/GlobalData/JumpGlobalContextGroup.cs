/*
 * A global context group for jumps that keeps a label direction and reads its plain label name,
 * correction label name and B-signature correction value from the base class identifiers through
 * Get.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    class JumpGlobalContextGroup : GlobalContextGroupBase, IJumpGlobalContextGroup
    {
        public JumpGlobalContextGroup(ICallAndAccessTreeFactory callAndAccessTreeFactory, GlobalContextGroupType globalContextGroupType, JumpLabelDirection direction,
            IEnumerable<GlobalContextGroupIdentifier> identifiers)
            : base(callAndAccessTreeFactory, identifiers, globalContextGroupType)
        {
            Direction = direction;
        }

        public JumpLabelDirection Direction { get; }
        public string PlainLabelName => Get(GlobalContextGroupIdentifierType.PlainLabelName);

        public string CorrectionLabelName => Get(GlobalContextGroupIdentifierType.CorrectionLabelName);

        public bool TryJumpBSignatureCorrection(out long jumpBSignatureCorrectionValue)
        {
            // Parsing uses NumberStyles.Number with the invariant culture, so surrounding
            // whitespace, a sign and thousands separators are accepted regardless of the current
            // culture; on a null or non-numeric string the method returns false and the out value
            // is 0.
            return long.TryParse(Get(GlobalContextGroupIdentifierType.JumpBSignatureCorrectionValue), NumberStyles.Number,
                CultureInfo.InvariantCulture, out jumpBSignatureCorrectionValue);
        }
    }
}
