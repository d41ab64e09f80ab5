// Stand-in for the Telerik.Windows.Data types the callers use with RadGridView: SortDescriptor and
// SumFunction (with their bases). The project's own code, written from the callers: a sort
// descriptor names a member and a direction; a sum function is added to a column's aggregate
// functions and makes the column's footer show the sum of the column's values.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Telerik.Windows.Data
{
    /// <summary>Sorts a grid's items by a member.</summary>
    public class SortDescriptor
    {
        public string Member { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }

    /// <summary>A condition that the items a grid shows must meet.</summary>
    public interface IFilterDescriptor
    {
        bool SatisfiesFilter(object item);
    }

    /// <summary>An aggregate shown in a column footer.</summary>
    public abstract class AggregateFunction
    {
        /// <summary>Footer text for the column's values.</summary>
        internal abstract string Describe(IEnumerable<object> values);
    }

    /// <summary>Sum of the column's numeric values (others are skipped).</summary>
    public class SumFunction : AggregateFunction
    {
        internal override string Describe(IEnumerable<object> values)
        {
            decimal sum = 0;
            foreach (object value in values)
            {
                if (value == null || value is string || value is bool)
                    continue;
                try
                {
                    sum += Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                }
                catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
                {
                }
            }
            return "Sum: " + sum.ToString("#,0.##########", CultureInfo.CurrentCulture);
        }
    }
}
