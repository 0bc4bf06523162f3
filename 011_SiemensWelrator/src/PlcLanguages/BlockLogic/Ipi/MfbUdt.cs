/*
 * Wraps a type operand object with its core attributes and its own data set. It resolves the
 * program object that the operand refers to, and checks whether the interface timestamp the
 * operand recorded still matches that object's. IsConsistent calls GetProgramObject first and
 * compares timestamps only when a valid accessor comes back.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal sealed class MfbUdt : CoreObjectAccess
    {
        private MfbUdt(Initializer initializer)
            : base(initializer)
        { }

        /// <summary>
        /// Builds its own attribute list instead of going through Block.Factory, so the object is
        /// not screened for null, reference or deletion here.
        /// </summary>
        public static MfbUdt Create(ICoreObject coreObject)
        {
            List<Type> attributeSetTypes = new List<Type>
            {
                typeof(ICoreAttributes),
                typeof(IMfbUdtData)
            };

            Initializer initializer = new Initializer(
                coreObject,
                attributeSetTypes);

            return new MfbUdt(initializer);
        }

        public IBlockAccess GetProgramObject()
        {
            ICoreObject ipTypeObject = GetLinkedObject(TypeOperandData.TypeOperandToProgramObject);

            // A missing link, or a deleted or reference target, yields InvalidBlock.
            return Block.Factory.Create(ipTypeObject);
        }
		
		public bool IsConsistent()
        {
			IBlockAccess userType = GetProgramObject(); 
		
            // An unresolvable program object counts as inconsistent.
            if (userType is InvalidBlock)
                return false;

            DateTime thisInterfaceModified = As<IMfbUdtData>().InterfaceModified;
            // Relies on the accessor having loaded ITimestampData, which factories such as
            // CreateCodeBlock and CreateDataBlock add to the list.
            DateTime userTypeInterfaceModified = ((ICoreObjectAccess)userType).As<ITimestampData>().InterfaceModified;

            // Only if this timestamp exactly equals the interface modified timestamp from the user type the
            // consistency is given.
            return (thisInterfaceModified == userTypeInterfaceModified);
        }
    }
}
