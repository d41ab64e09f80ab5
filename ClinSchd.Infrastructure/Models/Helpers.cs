/*
 * Plain data holders for ethnicity, marital status, grouped access types and column filters, plus
 * a base class that tracks named string values. That base class records each name's first value,
 * so it can report which values changed and how each should be sent in an RPC call, where a
 * cleared value becomes "@".
 */
using System;
using System.Collections.Generic;

namespace ClinSchd.Infrastructure.Models
{
    public class Ethnicity
    {
        public string Ien { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }

    public class FilterInfo
    {
        public bool IsFiltered { get; set; }
        public string ColumnName { get; set; }
        public int Column { get; set; }

        public int SortOrder { get; set; }

        public bool IsServiceList { get; set; }

        public List<string> Filters { get; set; } = new List<string>();

        public FilterInfo(int column, string columnName, bool isFiltered, string filter, bool isServiceList, int sortOrder)
        {
            ColumnName = columnName;
            Column = column;
            IsFiltered = isFiltered;
            // "A, B" yields "A" and "B"; an empty string yields one empty entry, and a null filter
            // throws.
            string[] filters = filter.Split(',');
            foreach (string f in filters)
            {
                Filters.Add(f.Trim());
            }
            IsServiceList = isServiceList;
            SortOrder = sortOrder;
        }
    }

    public class FindGroupedAccessTypes
    {
        public string ACCESS_TYPE { get; set; }
        public string ACCESS_TYPE_ID { get; set; }
        public bool IsChecked { get; set; }
    }
    public class MaritalStatus
    {
        public string ien { get; set; }
        public string name { get; set; }
        public string abbreviation { get; set; }
        public string code { get; set; }

        /// <summary>
        /// The object shows as its name wherever it is turned into text.
        /// </summary>
        public override string ToString() { return name; }
    }
    public class MonitoredValuesBaseClass
    {
        public MonitoredValuesBaseClass() { }

        private readonly Dictionary<string, MonitoredValue> _monitoredValues = new Dictionary<string, MonitoredValue>();

        protected string GetMonitoredValue(string valueName)
        {
            if (_monitoredValues.ContainsKey(valueName))
            {
                return _monitoredValues[valueName].Value;
            }
            // Unknown names read as empty rather than failing.
            return string.Empty;
        }

        protected void SetMonitoredValue(string valueName, string value)
        {
            if (_monitoredValues.ContainsKey(valueName))
            {
                _monitoredValues[valueName].Value = value;
            }
            else
            {
                // The first set for a name fixes its initial value, and later sets change only the
                // current value, so a change is always measured against that first value.
                _monitoredValues.Add(valueName, new MonitoredValue(valueName, value));
            }
        }

        public string GetRPCValue(string propertyName)
        {
            if (_monitoredValues.ContainsKey(propertyName))
            {
                MonitoredValue monitoredValue = _monitoredValues[propertyName];

                // Initial "M" now "" gives "@"; initial "" now "X" gives "X"; an unknown name
                // gives empty.
                return monitoredValue.IsDeleted ? "@" : monitoredValue.Value;
            }
            else
            {
                return string.Empty;
            }
        }

        public bool ValueHasChanged(string propertyName)
        {
            if (_monitoredValues.ContainsKey(propertyName))
            {
                return _monitoredValues[propertyName].HasChanged;
            }
            return false;
        }

        private class MonitoredValue
        {
            public MonitoredValue(string valueName, string value)
            {
                ValueName = valueName;
                InitialValue = value;
                Value = value;
            }

            public string ValueName { get; set; }
            public string InitialValue { get; set; }
            public string Value { get; set; }

            public bool HasChanged
            {
                get { return InitialValue != Value; }
            }

            public bool IsDeleted
            {
                // A deletion is a once non-empty value that is now null or empty; a value that was
                // always empty never counts.
                get { return HasChanged && !string.IsNullOrEmpty(InitialValue) && string.IsNullOrEmpty(Value); }
            }

            public string RPCValue
            {
                get { return IsDeleted ? "@" : Value; }
            }
        }
    }
}
