using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Maps two-way Operator Opennes and STLOperatorEOM
    /// </summary>
    internal static class OperatorOpnsMapper
    {
        /// <summary>
        /// Both maps are built once; a name with no counterpart makes Enum.Parse throw here and the
        /// whole type fails to initialize.
        /// </summary>
        static OperatorOpnsMapper()
        {
            SetupBasicDictionaries();
            SetupConditionDictionaries();
        }

        private static void SetupBasicDictionaries()
        {
            // Every OperatorOpns name must exist in STLOperatorEOM, except BEU, which maps to BEA.
            string[] names = Enum.GetNames(typeof(OperatorOpns));
            m_OPNSToEOMBasic = new Dictionary<OperatorOpns, STLOperatorEOM>(names.Length);
            m_EOMToOPNSBasic = new Dictionary<STLOperatorEOM, OperatorOpns>(names.Length);

            foreach (string opnsOperatorName in names)
            {
                //get from opns operator for each name
                OperatorOpns opnsOperator = (OperatorOpns)Enum.Parse(typeof(OperatorOpns), opnsOperatorName);
                //get or add corresponding eom operator
                STLOperatorEOM eomOperator = opnsOperator == OperatorOpns.BEU ? STLOperatorEOM.BEA :
                  (STLOperatorEOM)Enum.Parse(typeof(STLOperatorEOM), opnsOperatorName);

                m_OPNSToEOMBasic.Add(opnsOperator, eomOperator);
                // Add throws on duplicates, so the basic mapping must stay one-to-one in both
                // directions.
                m_EOMToOPNSBasic.Add(eomOperator, opnsOperator);
            }
        }

        private static void SetupConditionDictionaries()
        {
            m_EOMToOPNSCondition = new PEDictionary<STLOperatorEOM, Tuple<OperatorOpns, ConditionOpns>>();
            m_OPNSToEOMCondition = new PEDictionary<OperatorOpns, IDictionary<ConditionOpns, STLOperatorEOM>>();

            AddConditionsDictonariesForBooleanLogic();
            AddConditionDictionariesForSTW();
        }

        private static void AddConditionsDictonariesForBooleanLogic()
        {
            // Produces 6 × 11 = 66 combined operators, e.g. A with EQ maps to A_EQ.
            AddOperationsAndConditionsCombination(
                new OperatorOpns[] { OperatorOpns.A, OperatorOpns.AN, OperatorOpns.O, OperatorOpns.ON, OperatorOpns.X, OperatorOpns.XN },
                new ConditionOpns[] { ConditionOpns.BR, ConditionOpns.EQ, ConditionOpns.GE, ConditionOpns.GT, ConditionOpns.LE, ConditionOpns.LT,
          ConditionOpns.NE, ConditionOpns.NU, ConditionOpns.OS, ConditionOpns.OV, ConditionOpns.UO });
        }

        private static void AddConditionDictionariesForSTW()
        {
            // Produces L_STW and T_STW.
            AddOperationsAndConditionsCombination(
                new OperatorOpns[] { OperatorOpns.L, OperatorOpns.T }, new ConditionOpns[] { ConditionOpns.STW });
        }

        /// <summary>
        /// Generates the map from STLOperatorEOM to operatorOpns and Condition and frm operatorOpns and 
        /// ConditionOpns to STLOperatorOEM, using pre-defined naming conventions
        /// </summary>
        /// <param name="operatorsOpns">unique array of operator Opns that can be combined with condition Opns</param>
        /// <param name="conditionsOpns">unique array of condition Opns that can be combined with an operator opns</param>
        private static void AddOperationsAndConditionsCombination(OperatorOpns[] operatorsOpns, ConditionOpns[] conditionsOpns)
        {
            // 1. Generate the inner loop for operatorOpns--> (ConditionOpns--> STLOperatorEOM)
            foreach (OperatorOpns operatorOpns in operatorsOpns)
            {
                IDictionary<ConditionOpns, STLOperatorEOM> conditionToSTLOperatorEOMDictionary = new Dictionary<ConditionOpns, STLOperatorEOM>(conditionsOpns.Length);

                // 2-way mapping for operatorsOpns and condtionsOpns to STLOperatorEOMs
                foreach (ConditionOpns conditionOpns in conditionsOpns)
                {
                    // combined the operator and the condition to a STLOperatorEOM
                    STLOperatorEOM stlOperatorEOM = (STLOperatorEOM)Enum.Parse(typeof(STLOperatorEOM),
                      operatorOpns.ToString() + "_" + conditionOpns.ToString());

                    //generate EOM to two tuple mapping
                    m_EOMToOPNSCondition.Add(stlOperatorEOM, new Tuple<OperatorOpns, ConditionOpns>(operatorOpns, conditionOpns));

                    //generate inner STLOperatorEOM for operatorOpns map
                    conditionToSTLOperatorEOMDictionary.Add(conditionOpns, stlOperatorEOM);
                }
                // 2. generate dictionary condition -> STLOperatorEOM
                m_OPNSToEOMCondition.Add(operatorOpns, conditionToSTLOperatorEOMDictionary);
            }
        }

        /// <summary>
        /// Maps the OPNS Operator and Condition to a resulting STLOperatorEOM. 
        /// </summary>
        /// <param name="operatorOpns">The OPNS operator</param>
        /// <param name="condition">The operator conditin, must be _UNDEF, if there is no condition.</param>
        /// <param name="stlOperatorEOM">Resulting STLOperatorEOM</param>
        /// <returns>True, if a corresponding STLOperatorEOM was found</returns>
        public static bool TryToSTLOperatorEOM(OperatorOpns operatorOpns, ConditionOpns condition,
          out STLOperatorEOM stlOperatorEOM)
        {
            // Without a condition only the basic map is used; a condition selects the combined map
            // instead, so A with Undef and A with EQ give different results.
            if (condition == ConditionOpns.Undef)
            {
                // On a miss TryGetValue leaves the default value, which must not equal No_oprt for
                // the return to be false; a mapped operator that is itself No_oprt also reports
                // false.
                if (m_OPNSToEOMBasic.TryGetValue(operatorOpns, out stlOperatorEOM))
                {
                    condition = ConditionOpns.Undef;
                }
            }
            else
            {
                IDictionary<ConditionOpns, STLOperatorEOM> conditionToStlOperator;
                if (!m_OPNSToEOMCondition.TryGetValue(operatorOpns, out conditionToStlOperator) ||
                  conditionToStlOperator == null ||
                  !conditionToStlOperator.TryGetValue(condition, out stlOperatorEOM))
                {
                    // Any missing link in the chain yields No_oprt and therefore false.
                    stlOperatorEOM = STLOperatorEOM.No_oprt;
                }
            }
            return (stlOperatorEOM != STLOperatorEOM.No_oprt);
        }

        /// <summary>
        /// Maps the STLOperatorEOM to OperatorOPNS and its optional condition
        /// </summary>
        /// <param name="stlOperatorEOM">the STLOperatorEOM</param>
        /// <param name="operatorOpns">resulting operator </param>
        /// <param name="condition">resulting condition if it exists, _UNDEF otherwise</param>
        /// <returns>True if the mapping from Operator and condition to the corresponding STLOperatorEOM exists</returns>
        public static bool TryToOperatorOpns(STLOperatorEOM stlOperatorEOM,
          out OperatorOpns operatorOpns, out ConditionOpns condition)
        {
            // For basic STLOperatorEOM does not contain a condition
            if (m_EOMToOPNSBasic.TryGetValue(stlOperatorEOM, out operatorOpns))
            {
                condition = ConditionOpns.Undef;
            }
            else
            {
                Tuple<OperatorOpns, ConditionOpns> tmp;
                if (m_EOMToOPNSCondition.TryGetValue(stlOperatorEOM, out tmp))
                {
                    operatorOpns = tmp.Item1;
                    condition = tmp.Item2;
                }
                else
                {
                    condition = ConditionOpns.Undef;
                    // No_oprt makes the method return false.
                    operatorOpns = OperatorOpns.No_oprt;
                }
            }
            return (operatorOpns != OperatorOpns.No_oprt);
        }

        private static IDictionary<OperatorOpns, STLOperatorEOM> m_OPNSToEOMBasic;
        private static IDictionary<STLOperatorEOM, OperatorOpns> m_EOMToOPNSBasic;
        private static IDictionary<STLOperatorEOM, Tuple<OperatorOpns, ConditionOpns>> m_EOMToOPNSCondition;
        private static IDictionary<OperatorOpns, IDictionary<ConditionOpns, STLOperatorEOM>> m_OPNSToEOMCondition;


    }
}
