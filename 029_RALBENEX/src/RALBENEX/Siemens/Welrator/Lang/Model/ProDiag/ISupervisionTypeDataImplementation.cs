using Siemens.Automation.Base;
using Siemens.Automation.CommonUtil.Utilities;
using C = Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.ObjectFrame;
using Siemens.Automation.API;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Automation.Base.Utilities;

namespace RALBENEX.Siemens.Welrator.Lang.Model.ProDiag
{
    /// <summary>
    /// Interface for attributes of class SupervisionTypeData.
    /// </summary>
    ///
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    internal sealed class ISupervisionTypeDataImplementation :
        C.Private.FixedAttributeSet,
        ISupervisionTypeData
    {
        private const int Delay_AttrIndex = 0;
        private const int HasOptions_AttrIndex = 1;
        private const int Id_AttrIndex = 2;
        private const int SupervisedStatus_AttrIndex = 3;
        private const int TriggeringStatusForCondition1_AttrIndex = 4;
        private const int TriggeringStatusForCondition2_AttrIndex = 5;
        private const int TriggeringStatusForCondition3_AttrIndex = 6;

        internal ISupervisionTypeDataImplementation(C.ICoreObject myCoreObject) : base(myCoreObject, (C.Meta.AttributeSetId)(4468739))
        {
        }

        public int Delay
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ProtectedGetAttributeInt32(Delay_AttrIndex);
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(Delay_AttrIndex, value, true, true, /*valueCheck*/true);
            }
        }

        public bool HasOptions
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ProtectedGetAttributeBool(HasOptions_AttrIndex);
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(HasOptions_AttrIndex, value, true, true, /*valueCheck*/true);
            }
        }

        public int Id
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ProtectedGetAttributeInt32(Id_AttrIndex);
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(Id_AttrIndex, value, true, true, /*valueCheck*/true);
            }
        }

        public bool SupervisedStatus
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ProtectedGetAttributeBool(SupervisedStatus_AttrIndex);
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(SupervisedStatus_AttrIndex, value, true, true, /*valueCheck*/true);
            }
        }

        public bool TriggeringStatusForCondition1
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ProtectedGetAttributeBool(TriggeringStatusForCondition1_AttrIndex);
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(TriggeringStatusForCondition1_AttrIndex, value, true, true, /*valueCheck*/true);
            }
        }

        public bool TriggeringStatusForCondition2
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ProtectedGetAttributeBool(TriggeringStatusForCondition2_AttrIndex);
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(TriggeringStatusForCondition2_AttrIndex, value, true, true, /*valueCheck*/true);
            }
        }

        public bool TriggeringStatusForCondition3
        {
            get
            {
                using (StateEnterForRead())
                {
                    return ProtectedGetAttributeBool(TriggeringStatusForCondition3_AttrIndex);
                }
            }
            set
            {
                ProtectedSetAttributeWithStateHandling(TriggeringStatusForCondition3_AttrIndex, value, true, true, /*valueCheck*/true);
            }
        }
    }
}
