/*
 * Links each AppModuleType enum value to a string key declared with this attribute and converts in
 * both directions. GetKey reads the attribute off a single value, and GetModuleTypeFromKey runs
 * every enum value through GetKey and keeps the ones whose key equals the input.
 */
using MivoTec.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalvira.WCF.Core
{
    public class AppModuleKeyAttribute : Attribute
    {
        public string Key { get; }

        public AppModuleKeyAttribute(string key)
        {
            this.Key = key;
        }

        public static string GetKey(AppModuleType appModuleType)
        {
            return (appModuleType).GetAttribute<AppModuleKeyAttribute>().Key;
        }

        public static AppModuleType GetModuleTypeFromKey(string key)
        {
            // The query is lazy, so each Count() and Single() below re-evaluates GetKey for every
            // enum value.
            IEnumerable<AppModuleType> result = Biz.Common.EnumEx.GetValues<AppModuleType>().Where(s => GetKey(s) == key);

            if (result.Count() == 0)
            {
                // A key that is not mapped to any module is treated as unknown.
                return AppModuleType.Unknown;
            }
            else if (result.Count() > 1)
            {
                throw new Exception($"Multiple AppModuleType have the key \"{ key }\" associated with them. Each AppModuleType must have a unique key.");
            }

            return result.Single();

        }

    }
}
