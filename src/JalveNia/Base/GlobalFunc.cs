/*
 * Reflection and validation helpers: they read the text of a Description attribute from a field or
 * property, as used when writing setting.xml, and check that a string is a dotted-quad IPv4
 * address.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace JalveNia.Base
{
    class GlobalFunc
    {
        public static string GetFieldDescription(Type type ,string fieldName)
        {
            string description = "";
            var arr = type.GetField(fieldName).GetCustomAttributes(typeof(DescriptionAttribute), true);
            if (arr.Length > 0 && ((DescriptionAttribute)arr[0]).Description!=null)
            {
                description = ((DescriptionAttribute)arr[0]).Description;
            }
            return description;
        }

        public static string GetPropertyDescription(Type type, string propertyName)
        {
            string description = "";
            var arr = type.GetProperty(propertyName).GetCustomAttributes(typeof(DescriptionAttribute), true);
            if (arr.Length > 0 && ((DescriptionAttribute)arr[0]).Description != null)
            {
                description = ((DescriptionAttribute)arr[0]).Description;
            }
            return description;
        }

        public static bool IsLegitimateIP(string ip) {
            return Regex.IsMatch(ip, @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
        }
    }
}
