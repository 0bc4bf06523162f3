/*
 * Maps between the compiler's AwlOperator plus Condition pair and the single STLOperatorEOM value
 * used in export data, in both directions. The static constructor fills four dictionaries once.
 * Plain operators are paired by identical enum names. Conditional ones are paired by the EOM name
 * formed from operator name, underscore and condition name. Both Try methods signal failure
 * through the No_oprt or NO_OP sentinel and a false return.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    internal static class STLOperatorEOMExtension
    {
        static STLOperatorEOMExtension()
        {
            SetupBasicDictionaries();
            SetupConditionDictionaries();
        }

        /// <summary>
        /// Every AwlOperator name must also exist in STLOperatorEOM, or Enum.Parse throws. An
        /// AwlOperator value with two names makes Add throw. Either failure surfaces as a
        /// TypeInitializationException on first use of this class.
        /// </summary>
        private static void SetupBasicDictionaries()
        {
            var basicStrings = Enum.GetNames(typeof(AwlOperator));
            m_STLToEOMBasic = new Dictionary<AwlOperator, STLOperatorEOM>(basicStrings.Length);
            m_EOMToSTLBasic = new Dictionary<STLOperatorEOM, AwlOperator>(basicStrings.Length); 
            foreach (var enumString in basicStrings)
            {
                var awlOperator = (AwlOperator)Enum.Parse(typeof(AwlOperator), enumString);
                var eomOperator = (STLOperatorEOM)Enum.Parse(typeof(STLOperatorEOM), enumString);

                m_STLToEOMBasic.Add(awlOperator, eomOperator);
                m_EOMToSTLBasic.Add(eomOperator, awlOperator);
            }
        }

        /// <summary>
        /// Builds the cross product of six operators and eleven conditions, which gives 66 EOM
        /// values. For example, C_INT with EQ_0 parses the name "C_INT_EQ_0", which must exist in
        /// STLOperatorEOM.
        /// </summary>
        private static void SetupConditionDictionaries()
        {
            var usedStlOperators = new[] {AwlOperator.C_CONST, AwlOperator.C_DINT, AwlOperator.C_DTIME, AwlOperator.C_INT, AwlOperator.C_REAL, AwlOperator.C_TIME};
            var usedStlConditions = new[]
            {
                Condition.B, Condition.EQ_0, Condition.EQ_1, Condition.GE_0, Condition.GE_1, Condition.GT_0, Condition.GT_1, Condition.LE_0,
                Condition.LE_1, Condition.LT_0, Condition.LT_1
            };

            m_EOMToSTLCondition = new PEDictionary<STLOperatorEOM, Tuple<AwlOperator, Condition>>(); 
            m_STLToEOMCondition = new Dictionary<AwlOperator, IDictionary<Condition, STLOperatorEOM>>(usedStlOperators.Length);

            foreach (var stlOperator in usedStlOperators)
            {
                IDictionary<Condition, STLOperatorEOM> conditionToEOMDictionary = new Dictionary<Condition, STLOperatorEOM>(usedStlConditions.Length);

                foreach (var stlCondition in usedStlConditions)
                {
                    var eomOperator = (STLOperatorEOM) Enum.Parse(typeof(STLOperatorEOM), stlOperator + "_" + stlCondition);
                    m_EOMToSTLCondition.Add(eomOperator, new Tuple<AwlOperator, Condition>(stlOperator, stlCondition));
                    conditionToEOMDictionary.Add(stlCondition, eomOperator);
                }
                m_STLToEOMCondition.Add(stlOperator, conditionToEOMDictionary);
            }
        }

        /// <summary>
        /// Condition.None uses the plain table. Any other condition needs both the operator and the
        /// condition in the conditional table; otherwise the result is No_oprt and false.
        /// </summary>
        public static bool TryToSTLOperatorEOM(this AwlOperator awlOperator, Condition condition, out STLOperatorEOM stlOperatorEOM)
        {
            if (condition == Condition.None)
            {
                if (m_STLToEOMBasic.TryGetValue(awlOperator, out stlOperatorEOM))
                {
                    condition = Condition.None;
                }
            }
            else if (!m_STLToEOMCondition.TryGetValue(awlOperator, out var conditionDict) ||
                     conditionDict == null || !conditionDict.TryGetValue(condition, out stlOperatorEOM))
            {
                stlOperatorEOM = STLOperatorEOM.No_oprt;
            }

            return stlOperatorEOM != STLOperatorEOM.No_oprt;
        }

        /// <summary>
        /// The plain table is searched first, so only values missing from it are looked up with a
        /// condition. An unknown value gives NO_OP, Condition.None and false.
        /// </summary>
        public static bool TryToSTLOperator(this STLOperatorEOM stlOperatorEOM, out AwlOperator awlOperator, out Condition condition)
        {
            if (m_EOMToSTLBasic.TryGetValue(stlOperatorEOM, out awlOperator))
            {
                condition = Condition.None;
            }
            else if (m_EOMToSTLCondition.TryGetValue(stlOperatorEOM, out var awlOperatorCondition))
            {
                awlOperator = awlOperatorCondition.Item1;
                condition = awlOperatorCondition.Item2;
            }
            else
            {
                condition = Condition.None;
                awlOperator = AwlOperator.NO_OP;
            }

            return awlOperator != AwlOperator.NO_OP;
        }

        /// <summary>
        /// These are assigned only in the static constructor, and the methods only read them.
        /// </summary>
        private static IDictionary<AwlOperator, STLOperatorEOM> m_STLToEOMBasic;
        private static IDictionary<STLOperatorEOM, AwlOperator> m_EOMToSTLBasic;
        private static IDictionary<STLOperatorEOM, Tuple<AwlOperator, Condition>> m_EOMToSTLCondition;
        private static IDictionary<AwlOperator, IDictionary<Condition, STLOperatorEOM>> m_STLToEOMCondition;
    }
}
