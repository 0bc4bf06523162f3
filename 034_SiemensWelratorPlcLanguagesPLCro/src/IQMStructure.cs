/*
 * Holds one cross-reference entry's state: flags for overlap, pointer, hardware, IEC and
 * structured-tag cases, a target byte number and range, width and bit masks, per-column core
 * object references and a hardware address map. Instances are created either with default masks or
 * as a copy of another IIQMStructure.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.UI.Controls.Windows;
using System.ComponentModel.Design;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Exceptions;
using Siemens.Automation.FrameApplication.Actions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices.DirectoryServices;
using Siemens.Automation.Basics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.SymbolPool;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ServiceInterfaces;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public class IQMStructure:IIQMStructure
    {
        public Boolean IsOverLapping { get; set; }
        public Boolean IsAPointer { get; set; }
        public Boolean IsAHwObject { get; set; }
        public Boolean IsAIecplObject { get; set; }
        public Boolean IsStructuredTag { get; set; }
        public Boolean IsHwPartlyConfiguredForStructuredTag { get; set; }
        public Int32 StructuredTagLength { get; set; }
        public Int32 TargetByteNr { get; set; }
        public Int32 TargetRange { get; set; }
        public Int32[,,] TargetBitMask { get; set; }
        public Int32[,] TargetWidthMask { get; set; }
        public ICoreObject[] CoreObjectRef { get; set; }
        public System.Collections.Generic.IDictionary<IPropertyContainer, ObjectId> HWAddressObject { get; set; }


        public IQMStructure()
        {
            // Eight rows of two ints, all zero until set.
            TargetWidthMask = new int[8, 2];
			// A two by two by eight array in which every value is 255, so all eight bits of each
			// entry start set.
			TargetBitMask = new int[, ,] {{{255, 255, 255, 255, 255, 255, 255, 255}, {255, 255, 255, 255, 255, 255, 255, 255}},
                               {{255, 255, 255, 255, 255, 255, 255, 255}, {255, 255, 255, 255, 255, 255, 255, 255}}};
            // One slot per entry of AssignmentConstants.IQMColumnNames, each null until assigned.
            CoreObjectRef=new ICoreObject[AssignmentConstants.IQMColumnNames.Length];
        }

        public IQMStructure(IIQMStructure structure)
        {
            TargetRange = structure.TargetRange;
            IsAHwObject = structure.IsAHwObject;
            IsOverLapping = structure.IsOverLapping;
            // Clone gives the copy its own int arrays, so changing its masks leaves the source
            // unchanged. The source must have a TargetWidthMask, while a null TargetBitMask stays
            // null.
            TargetWidthMask = (int[,])structure.TargetWidthMask.Clone();
            TargetBitMask = structure.TargetBitMask != null ? (int[,,])structure.TargetBitMask.Clone() : null;
            TargetByteNr = structure.TargetByteNr;
            // Read only when the source is an IQMStructure; any other implementation yields false.
            IsAPointer = (structure as IQMStructure)?.IsAPointer ?? false;
            IsAIecplObject = structure.IsAIecplObject;
            // This dictionary and the CoreObjectRef array below are shared by reference with the
            // source, not copied.
            HWAddressObject = structure.HWAddressObject;
            CoreObjectRef = structure.CoreObjectRef;
            IsStructuredTag = structure.IsStructuredTag;
            StructuredTagLength = structure.StructuredTagLength;
        }
    }
}
