using System;

namespace FendaNor.Model
{
    /// <summary>
    /// One filter of RecordFilter/GatorFilter: the filter property's name and type, its value as
    /// text (read back with Convert.ToBoolean or DateTime.Parse) and the text shown for it, which
    /// stays empty while the filter is only staged.
    /// </summary>
    public class FilterContainer
    {
        public FilterContainer(string Name, Type Type, string Value, string DisplayValue)
        {
            this.Name = Name;
            this.Type = Type;
            this.Value = Value;
            this.DisplayValue = DisplayValue;
        }

        public string Name { get; set; }
        public Type Type { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }
    }
}
