/*
 * Writes objects into new worksheets of a DevExpress workbook by reflection over the public
 * properties of the compile-time type T. A list becomes a table with a header row of property
 * names and one row per item. A single object becomes a two-column sheet of name and value pairs.
 * Both methods add the sheet, then fill it between BeginUpdate and EndUpdate. EndUpdate sits in a
 * finally block so the workbook leaves update mode even when filling throws.
 */
using DevExpress.Spreadsheet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Helpers
{
    internal static class DevExpressWorksheetExtensions
    {
        public static void PopulateListData<T>(this Workbook wb, string sheetName, IEnumerable<T> data)
        {
            var ws = wb.Worksheets.Add(sheetName);
            var cols = 0;

            wb.BeginUpdate();
            try
            {
                // Properties come from T, not from each item's runtime type, so properties found
                // only on derived types are not written; this one array fixes the column order for
                // both the header and the data rows.
                var propInfo = typeof(T).GetProperties();
                foreach (var p in propInfo) 
                {
                    ws.Rows[0][cols].Value = p.Name;
                    cols++;
                }

                var rows = 1;
                foreach (var d in data)
                {
                    // Columns restart at zero for each item; a null value leaves its cell empty
                    // but still advances the column, so later values stay under their headers.
                    cols = 0;
                    foreach (var p in propInfo)
                    { 
                        var v = p.GetValue(d);
                        if (v is not null)
                        {
                            // Nullable properties arrive boxed as their underlying value, so casts
                            // such as (decimal)v succeed; the three listed enums are written as
                            // text, and any other type throws, abandoning the rest of the sheet.
                            if (p.PropertyType == typeof(string)) ws.Rows[rows][cols].Value = (string)v;
                            else if (p.PropertyType == typeof(decimal) || p.PropertyType == typeof(decimal?)) ws.Rows[rows][cols].Value = (decimal)v;
                            else if (p.PropertyType == typeof(int) || p.PropertyType == typeof(int?)) ws.Rows[rows][cols].Value = (int)v;
                            else if (p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(DateTime?)) ws.Rows[rows][cols].Value = (DateTime)v;
                            else if (p.PropertyType == typeof(Model.Report.CalculationStatusEnum)) ws.Rows[rows][cols].Value = v.ToString();
                            else if (p.PropertyType == typeof(Model.Report.PostingStatusEnum)) ws.Rows[rows][cols].Value = v.ToString();
                            else if (p.PropertyType == typeof(Model.Setup.PaymentMethodEnum)) ws.Rows[rows][cols].Value = v.ToString();
                            else throw new Exception($"Unsupported data type {p.PropertyType.Name} in property {p.Name}.");
                        }
                        cols++;
                    }
                    rows++;
                }
            }
            finally
            {
                wb.EndUpdate();
            }
        }

        public static void PopulateObjectData<T>(this Workbook wb, string sheetName, T data)
        {
            var ws = wb.Worksheets.Add(sheetName);
            var rows = 0;

            wb.BeginUpdate();
            try
            {
                var propInfo = typeof(T).GetProperties();
                foreach (var p in propInfo)
                {
                    object v;

                    // A property whose getter throws, such as an indexed property read without
                    // arguments, gets no row and does not advance the row counter, so no blank
                    // line is left.
                    try
                    {
                        v = p.GetValue(data);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    ws.Rows[rows][0].Value = p.Name;

                    if (v is not null)
                    {
                        // Unlike the list version, a type not listed here falls back to ToString
                        // instead of throwing, so every readable non-null property gets a value.
                        if (p.PropertyType == typeof(string)) ws.Rows[rows][1].Value = (string)v;
                        else if (p.PropertyType == typeof(decimal) || p.PropertyType == typeof(decimal?)) ws.Rows[rows][1].Value = (decimal)v;
                        else if (p.PropertyType == typeof(int) || p.PropertyType == typeof(int?)) ws.Rows[rows][1].Value = (int)v;
                        else if (p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(DateTime?)) ws.Rows[rows][1].Value = (DateTime)v;
                        else ws.Rows[rows][1].Value = v.ToString();
                    }

                    rows++;
                }
            }
            finally
            {
                wb.EndUpdate();
            }
        }
    }
}
