/*
 * Holds the values that describe one attribute transform: the attribute set type on the target and
 * the source and target attribute names.
 */
using System;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Exceptions;
using Siemens.Automation.ObjectFrame.Meta;
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
    class AttributeTransformDesc : IAttributeTransformDesc
    {
        /// <summary>
        /// The setters are protected, so after construction only derived classes can change these
        /// values.
        /// </summary>
        public Type TargetAttributeSetType { get; protected set; }
        public string SourceAttributeName { get; protected set; }
        public string TargetAttributeName { get;  protected set; }



        /// <summary>
        /// Used by derived descriptions that need no target name: TargetAttributeName is set to
        /// String.Empty, so this constructor never leaves it null.
        /// </summary>
        protected AttributeTransformDesc(Type targetAttributeSetType, String sourceAttributeName)
        {
            TargetAttributeSetType = targetAttributeSetType;
            SourceAttributeName = sourceAttributeName;
            TargetAttributeName = String.Empty;
        }

        public AttributeTransformDesc(Type targetAttributeSetType, String sourceAttributeName, String targetAttributeName)
        {
            TargetAttributeSetType = targetAttributeSetType;
            SourceAttributeName = sourceAttributeName;
            TargetAttributeName = targetAttributeName;
        }
    }
}
