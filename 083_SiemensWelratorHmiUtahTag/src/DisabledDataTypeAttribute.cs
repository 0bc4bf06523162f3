/*
 * Marks a property with an optional JSON map from string keys to string arrays, which is parsed on
 * the first read of PlcDisabledDataTypesMap and cached afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Tag;

[AttributeUsage(AttributeTargets.Property)]
public class DisabledDataTypeAttribute : Attribute
{
    private Dictionary<string, string[]> plcDisabledDataTypesMap;
    private readonly string plcDisabledDataTypesMapJson;

    public DisabledDataTypeAttribute()
    {
        // do nothing - attribute without data type map
    }

    public DisabledDataTypeAttribute(string plcDisabledDataTypesMapJson)
    {
        this.plcDisabledDataTypesMapJson = plcDisabledDataTypesMapJson;
    }

    public IDictionary<string, string[]> PlcDisabledDataTypesMap
    {
        get
        {
            // Null or empty JSON gives null. A failed parse is logged and leaves the cache null,
            // so each later read tries again. JSON such as {"A":["X","Y"]} yields key A with two
            // entries.
            if (!string.IsNullOrEmpty(plcDisabledDataTypesMapJson) && plcDisabledDataTypesMap == null)
            {
                try
                {
                    plcDisabledDataTypesMap = JsonSerializer.Deserialize<Dictionary<string, string[]>>(plcDisabledDataTypesMapJson);
                }
                catch (Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }
            return plcDisabledDataTypesMap;
        }
    }
}
