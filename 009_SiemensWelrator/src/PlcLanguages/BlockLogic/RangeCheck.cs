using Siemens.Automation.BlockEngine.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Responsible for checking if the OB's are within allowed Range Value.
    /// </summary>
    internal sealed class RangeCheck : DlcBase, IRangeCheck
    {
        /// <summary>
        /// Function to access the OB type in the OB type list based on the given OB type Name(eg. OB1,OB82 etc.)
        /// </summary>
        /// <param name="obInstance">OBInstance</param>
        public IOBType GetOBType(ICoreObject obInstance)
        {
            if (obInstance == null)
            {
                throw new ArgumentNullException(nameof(obInstance));
            }

            ICoreObject targetCoreObject = obInstance.GetTarget();

            // An instance with no target has no device description to search, so it has no OB
            // type.
            if (targetCoreObject == null)
            {
                return null;
            }

            string obTypeName;

            ICoreAttributes coreAttributes = obInstance.GetCoreAttributes();

            if (obInstance.IsTypeOf(CodeBlockData.FullName))
            {

                // Takes the text after the first dot, so "A.B" gives "B". If there is no dot,
                // IndexOf returns -1 and the whole subtype is used.
                obTypeName = coreAttributes.Subtype.Substring(coreAttributes.Subtype.IndexOf('.') + 1);
            }
            else
            {
                // Instances that are not code blocks are looked up by their name.
                obTypeName = coreAttributes.Name;
            }

            VELVOTROInfo plcInfo = IecplUtilities.GetTargetInfo(targetCoreObject);

            // Returns null when the device description has no OB type list.
            return plcInfo.MDD.OBTypes?[obTypeName];
        }

        /// <summary>
        /// Function to access the OB attribute(priority, number of additional information etc.)
        /// </summary>
        /// <param name="obInstance">OBInstance</param>
        /// <param name="attributeName">Attribute name in the list of all OB Type attributes e.g priority, NoOfAddInfo</param>
        /// <param name="obattribute">OB attribute of the given attribute name</param>
        bool IRangeCheck.GetOBAttribute(ICoreObject obInstance, string attributeName, out OBAttribute obattribute)
        {
            if (obInstance == null)
            {
                throw new ArgumentNullException(nameof(obInstance));
            }

            // An unknown type becomes an empty list, so the method returns false instead of
            // throwing.
            var obTypeAttributes = GetOBType(obInstance)?.OBAttributes ??  new System.Collections.Generic.List<OBAttribute>(0);
            for (int i = 0; i < obTypeAttributes.Count; i++)
            {
                // The first exact, case-sensitive match on name wins.
                if ((obTypeAttributes[i]).name == attributeName)
                {
                    obattribute = obTypeAttributes[i];
                    return true;
                }
            }

            // On failure the out value is the default OBAttribute, so callers must check the
            // return value.
            obattribute = default(OBAttribute);
            return false;
        }
    }
}
