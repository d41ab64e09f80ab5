using System;
using System.Data;
using System.Linq;

namespace ClinSchd.Modules.DataAccess.Services.Mapper
{
    /// <summary>
    /// Turns a model into a one-row table, one column per readable property of a plain type
    /// (text, numbers, dates, flags); properties holding other models or lists are left out.
    /// </summary>
    public static class DataTableMapper
    {
        /// <summary>
        /// A null item gives the columns and no row.
        /// </summary>
        public static DataTable CreateDataTable<T>(T item)
        {
            var table = new DataTable(typeof(T).Name);
            var properties = typeof(T).GetProperties()
                .Where(property => property.CanRead && property.GetIndexParameters().Length == 0 && IsColumnType(property.PropertyType))
                .ToList();

            foreach (var property in properties)
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);

            if (item != null)
                table.Rows.Add(properties.Select(property => property.GetValue(item) ?? DBNull.Value).ToArray());

            return table;
        }

        private static bool IsColumnType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}
