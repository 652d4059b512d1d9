/*
 * Gives the same attribute lookup as AppModuleKeyAttribute.GetKey, callable as an extension on
 * AppModuleType.
 */
using MivoTec.Common;

namespace Zalvira.WCF.Core
{
    public static class AppModuleKeyExtensionMethods
    {
        public static string GetAppModuleKey(this AppModuleType appModuleType)
        {
            return (appModuleType).GetAttribute<AppModuleKeyAttribute>().Key;
        }
    }
}
