/*
 * Orders template variables by a name-to-index map: names missing from the map are collected once
 * each, sorted with the default string comparer and appended with index Count + 2, then the list
 * is sorted by index. The caller's map is extended in place, and a null map is replaced by a new
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Algo
{
    internal static class SortTemplateVariables
    {
        public static IEnumerable<BaseTemplateCurrent> Sort(IEnumerable<BaseTemplateCurrent> templateVariables, IDictionary<string, int> templateNameToIndex)
        {
            if (templateNameToIndex == null)
            {
                templateNameToIndex = new Dictionary<string, int>();
            }
            var _templateVariables = templateVariables.ToList();
            List<string> newTemplateVariables = new List<string>();
            foreach (var name in _templateVariables.Where(a => !templateNameToIndex.ContainsKey(a.Name)).Select(a => a.Name).Distinct())
            {
                newTemplateVariables.Add(name);
            }
            newTemplateVariables.Sort();
            foreach (var name in newTemplateVariables)
            {
                templateNameToIndex.Add(name, templateNameToIndex.Count + 2);
            }
            // List.Sort is unstable, so variables sharing a name may change order; map {a:1, b:2}
            // with names d, a, c gives c=4, d=5 and the order a, c, d.
            _templateVariables.Sort((x, y) => { return templateNameToIndex[x.Name] - templateNameToIndex[y.Name]; });
            return _templateVariables;
        }
    }
}
