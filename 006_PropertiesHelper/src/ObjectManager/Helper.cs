/*
 * Converts enum values to display strings and back using the PropertyResources table, whose keys
 * have the form "EnumTypeName_ValueName". When no entry exists, the display string is the value's
 * own name. ParseEnum reverses the lookup by matching either the member name or the localized
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PropertiesHelper.Resources.Properties;
using System.Diagnostics;

namespace PropertiesHelper
{
    public static class Helper
    {
        public static IEnumerable<Enum> GetEnumValues(Enum enumeration)
        {
            // Public static fields of an enum type are its members, so each one is read and boxed
            // as Enum.
            return from field in enumeration.GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public) select (Enum)field.GetValue(enumeration);
        }

        public static List<string> GetEnumDescriptions(Enum enumeration)
        {
            List<string> strs = new List<string>();
            IEnumerable<Enum> enumValues = Helper.GetEnumValues(enumeration);
            foreach (Enum enumValue in enumValues)
            {
                strs.Add(Helper.GetEnumValueName(enumValue));
            }
            return strs;
        }
        public static string GetEnumValueName(Enum enumValue)
        {
            Type enumType = enumValue.GetType();
            // For enum type Color and value Red the key is "Color_Red"; GetString returns null
            // when the key is absent.
            string enumValueName = PropertyResources.ResourceManager.GetString(enumType.Name + "_" + enumValue.ToString());
            if (enumValueName != null)
            {
                return enumValueName;
            }
            return enumValue.ToString();
        }

        public static string GetStringName(object value)
        {
            return PropertyResources.ResourceManager.GetString(value.ToString());
        }
        public static string GetCompexName(string prefix, string name)
        {
            return PropertyResources.ResourceManager.GetString(prefix + "_" + name);
        }
        /// <summary>
        /// Parses enum value specified by its localized name
        /// </summary>
        /// <param name="enumType">Type of Enum</param>
        /// <param name="value">Enum value name</param>
        public static object ParseEnum(Type enumType, string value)
        {
            // An exact, case-sensitive member name is parsed directly, without searching the
            // resources.
            if (enumType.GetMember(value).Length > 0)
            {
                return Enum.Parse(enumType, value, false);
            }
            string valueName = null;
            var resSet = PropertyResources.ResourceManager.GetResourceSet(System.Threading.Thread.CurrentThread.CurrentCulture, true, true);
            // Scans every entry of the current-culture resource set whose key starts with this
            // enum's prefix; if several share the same text, the last match wins.
            foreach (var item in resSet.Cast<System.Collections.DictionaryEntry>().Where(de => de.Key.ToString().StartsWith(enumType.Name + "_")))
            {
                var itemValue = item.Value as string;
                if (itemValue != null && itemValue == value)
                {
                    // Strips the prefix, so "Color_Red" gives "Red".
                    valueName = ((string)item.Key).Substring((enumType.Name + "_").Length);
                }
            }
            if (valueName != null)
            {
                return Enum.Parse(enumType, valueName, false);
            }
            // Text that matches neither a member name nor a localized entry fails the assertion in
            // debug builds, then throws.
            Debug.Assert(false, "Invalid enum type argument: " + enumType.Name);
            throw new InvalidOperationException();
        } 
    }
}
