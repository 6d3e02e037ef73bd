using System;
using System.ComponentModel;
using System.Reflection;

namespace Jalsano.Framework
{
    /// <summary>
    /// The text an enum value is shown and typed as, e.g. in the import workbook's cells.
    /// </summary>
    public static class EnumToHumanReadable
    {
        /// <summary>
        /// The [Description] of the value's member; the member's name when it has none. Among members sharing
        /// the value (aliases), the first with a [Description] gives the text.
        /// </summary>
        public static string StringFor(Enum value)
        {
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetValue(null).Equals(value))
                {
                    DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                    if (description != null)
                    {
                        return description.Description;
                    }
                }
            }
            return value.ToString();
        }
    }
}
