using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Reads the value an Excel cell's text names, for the business objects' text properties
    /// </summary>
    internal static class EnumText
    {
        /// <summary>
        /// Finds the member whose name or description is the given text. Case, spaces and
        /// punctuation are ignored, so "Transfer Voucher", "TRANSFERVOUCHER" and
        /// "transfer-voucher" all name ModeOfPayment.TransferVoucher.
        /// </summary>
        /// <returns>False when no member matches; value is then the default</returns>
        internal static bool TryParse<T>(string text, out T value) where T : struct
        {
            string key = Normalize(text);
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (key.Length > 0 && (Normalize(field.Name) == key || (description != null && Normalize(description.Description) == key)))
                {
                    value = (T)field.GetValue(null);
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// The member the text names, or the default (0, no value) when none does
        /// </summary>
        internal static T Parse<T>(string text) where T : struct
        {
            T value;
            TryParse(text, out value);
            return value;
        }

        /// <summary>
        /// True for a yes text: Y, Yes, True or 1
        /// </summary>
        internal static bool IsYes(string text)
        {
            string key = Normalize(text);
            return key == "Y" || key == "YES" || key == "TRUE" || key == "1";
        }

        /// <summary>
        /// Senior citizen flag from its text: 2 for "Very Senior Citizen", 1 for "Senior Citizen"
        /// or a yes text, else 0
        /// </summary>
        internal static int SeniorCitizen(string text)
        {
            string key = Normalize(text);
            if (key == "VERYSENIORCITIZEN")
                return 2;
            return key == "SENIORCITIZEN" || IsYes(text) ? 1 : 0;
        }

        private static string Normalize(string text)
        {
            return new string((text ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
        }
    }
}
