using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace LanriTo
{
    /// <summary>
    /// Shows an int property as the names of TEnum's values and offers them as a drop-down; a name
    /// that is not one of them is refused.
    /// </summary>
    public class IntBasedOnEnumTypeConverter<TEnum> : TypeConverter
    {
        protected virtual string GetDisplayName(TEnum value)
        {
            return value.ToString();
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// True limits the grid to the listed values, so it shows a drop-down and accepts no free
        /// text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The values are ints because the property is an int; ConvertTo turns each one into
            // its name.
            List<int> values = new List<int>();
            foreach (TEnum value in Enum.GetValues(typeof(TEnum)))
                values.Add(Convert.ToInt32(value));
            return new StandardValuesCollection(values);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                foreach (TEnum enumValue in Enum.GetValues(typeof(TEnum)))
                    if (GetDisplayName(enumValue) == ((string)value).Trim())
                        return Convert.ToInt32(enumValue);
                throw new FormatException(string.Format("\"{0}\" is not a valid value.", value));
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is int)
            {
                foreach (TEnum enumValue in Enum.GetValues(typeof(TEnum)))
                    if (Convert.ToInt32(enumValue) == (int)value)
                        return GetDisplayName(enumValue);
            }
            // An int that matches no enum value falls through to the base converter, so 7 would
            // show as "7".
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
