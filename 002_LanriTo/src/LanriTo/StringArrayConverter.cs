using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace LanriTo
{
    namespace ExceptionsTypeConverters
    {
        // The following class defines a type converter for the String[] data type.
        public class StringArrayConverter : ExpandableObjectConverter
        {
            // Overrides the CanConvertFrom method of TypeConverter.
            // The ITypeDescriptorContext interface provides the context for the
            // conversion. Typically, this interface is used at design time to 
            // provide information about the design-time container.
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            // Overrides the CanConvertTo method of TypeConverter.
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            // Overrides the ConvertFrom method of TypeConverter.
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Splitting on both '\r' and '\n' with empty entries removed handles "\r\n",
                    // "\n" and blank lines alike; "a\r\n\r\n b " gives ["a", "b"].
                    string[] items = ((string)value).Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    System.Collections.Generic.List<string> filtered = new System.Collections.Generic.List<string>();
                    foreach (string item in items)
                    {
                        string trimmedItem = item.Trim();
                        // Lines holding only spaces survive the split and are dropped here after
                        // trimming.
                        if (!string.IsNullOrEmpty(trimmedItem))
                        {
                            filtered.Add(trimmedItem);
                        }
                    }

                    return filtered.ToArray();
                }
                return base.ConvertFrom(context, culture, value);
            }

            // Overrides the ConvertTo method of TypeConverter.
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // Casts directly, so the value must be a string array; a null array gives an
                    // empty string.
                    string[] strings = (string[])value ?? new string[0];
                    // Joins with Environment.NewLine so the text splits back into the same items
                    // in ConvertFrom.
                    return String.Join(Environment.NewLine, strings);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }


        }

    }

    public class StringArrayConverter : ExceptionsTypeConverters.StringArrayConverter
    {
    }
}
