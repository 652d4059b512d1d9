using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace MivoTec.Common.Enumerators
{
    /// <summary>
    /// Same helpers as MivoTec.Common.EnumExtensionMethods. Importing both namespaces makes the
    /// extension calls ambiguous, so calls must be made through a fully qualified static type.
    /// </summary>
    public static class EnumExtensionMethods
    {
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            var memInfo = type.GetMember(value.ToString());
            // A value with no named member makes memInfo empty and has no attributes.
            if (memInfo.Length == 0)
            {
                return null;
            }
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            return (T)attributes.FirstOrDefault();
        }

        public static bool ShippingTemplateEnabled(this Enum value)
        {
            var attribute = value.GetAttribute<ShippingTemplateEnabledAttribute>();
            return attribute != null && attribute.Enabled;
        }

        public static bool FullyImplemented(this Enum value)
        {
            var attribute = value.GetAttribute<FullyImplementedAttribute>();
            return attribute != null && attribute.Implemented;
        }

        public static string DisplayName(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayAttribute>();
            // Name = "" is returned as an empty string, not replaced by the member name.
            if (attribute?.Name != null)
            {
                return attribute.Name;
            }
            return value.ToString();
        }

        public static int DisplayOrder(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayOrderAttribute>();
            // Without the attribute the order is 1000; a DisplayOrder of 0 sorts first.
            if (attribute != null)
            {
                return attribute.DisplayOrder;
            }
            return 1000;
        }

        public static Type GetResourceType(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayAttribute>();
            if (attribute != null && attribute.ResourceType != null)
            {
                return attribute.ResourceType;
            }
            // Falls back to typeof(long) when no resource type is set.
            return typeof(long);
        }

        [Obsolete("Use DisplayName() instead")]
        public static string ToDisplayName(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayAttribute>();
            if (attribute?.Name != null)
            {
                return attribute.Name;
            }
            return value.ToString();
        }
    }
}
