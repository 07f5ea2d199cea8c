using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace LanriTo
{
    /// <summary>
    /// Shows LeakTypesToMonitor as "All" or as the leak type names separated by commas; an unknown
    /// name is refused.
    /// </summary>
    public class LeakTypesListConverter : TypeConverter
    {
        public const string AllLeakTypesText = "All";

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            // "All" is matched case-sensitively after trimming. Anything else is read as a list of
            // names.
            if (text.Trim() == AllLeakTypesText)
                return new LeakTypesToMonitor { AllLeakTypes = true };

            List<LeakType> leakTypes = new List<LeakType>();
            // Empty entries are dropped, so "Memory,,GDI," reads as two names. Duplicates are
            // kept.
            foreach (string name in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                LeakType leakType = LeakTypeExtensions.FromString(name.Trim());
                // Converting the parsed value back to a name must give the same text; otherwise
                // the name is refused.
                if (LeakTypeExtensions.ToString(leakType) != name.Trim())
                    throw new FormatException(string.Format("\"{0}\" is not an allocation type.", name.Trim()));
                leakTypes.Add(leakType);
            }
            return new LeakTypesToMonitor { LeakTypes = leakTypes };
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            LeakTypesToMonitor leakTypesToMonitor = value as LeakTypesToMonitor;
            if (destinationType == typeof(string) && leakTypesToMonitor != null)
            {
                if (leakTypesToMonitor.AllLeakTypes)
                    return AllLeakTypesText;
                List<string> names = new List<string>();
                foreach (LeakType leakType in leakTypesToMonitor.LeakTypes)
                    names.Add(LeakTypeExtensions.ToString(leakType));
                // Joined with ", ". ConvertFrom trims each name, so this text reads back to the
                // same list.
                return string.Join(", ", names);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
