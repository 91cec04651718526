using Model.Report;
using Model.Setup;
using System;
using System.Collections.Generic;

namespace Helpers
{
    // Class that implements data populating in the worksheet.
    internal static class ClosedXmlExcelExtensions
    {
        //PopulateData creates a worksheet in the workbook and populate it with the data that's been passed.
        public static void PopulateData<T>(this ClosedXML.Excel.XLWorkbook wb, string sheetName, IEnumerable<T> data)
        {
            //Create a new worksheet.
            var dataWS = wb.Worksheets.Add(sheetName);

            //Iterate through the data columns (from property definition) and create the header.
            var col = 1;
            // The header and every row reuse this one props array, so the column order always
            // matches the header.
            var props = typeof(T).GetProperties();

            foreach (var prop in props)
            {
                //Using 1-based index for worksheet consistency.
                dataWS.Cell(1, col).Value = prop.Name;
                col++;
            }

            //Iterate the rows and the columns of the passed data to populate the worksheet.
            var row = 2;

            // With empty data, the sheet holds only the header row.
            foreach (var element in data)
            {
                // Reset for each record so every row starts at column 1.
                col = 1;
                foreach (var prop in props)
                {
                    var value = prop.GetValue(element);
                    // A null value leaves the cell blank, but the column still advances below, so
                    // later fields stay under their headers.
                    if (value is not null)
                    {
                        // A non-null nullable value is boxed as its underlying type, so the casts
                        // work for decimal?, int? and DateTime?. Enum matches are exact, so a
                        // nullable status property falls through to the exception.
                        if (prop.PropertyType == typeof(string))
                            dataWS.Cell(row, col).Value = (string)value;
                        else if (prop.PropertyType == typeof(decimal) || prop.PropertyType == typeof(decimal?))
                            dataWS.Cell(row, col).Value = (decimal)value;
                        else if (prop.PropertyType == typeof(int) || prop.PropertyType == typeof(int?))
                            dataWS.Cell(row, col).Value = (int)value;
                        else if (prop.PropertyType == typeof(DateTime) || prop.PropertyType == typeof(DateTime?))
                            dataWS.Cell(row, col).Value = (DateTime)value;
                        else if (prop.PropertyType == typeof(CalculationStatusEnum))
                            dataWS.Cell(row, col).Value = value.ToString();
                        else if (prop.PropertyType == typeof(PostingStatusEnum))
                            dataWS.Cell(row, col).Value = value.ToString();
                        else if (prop.PropertyType == typeof(PaymentMethodEnum))
                            dataWS.Cell(row, col).Value = value.ToString();
                        else
                            throw new Exception($"Unsupported data type {prop.PropertyType.Name} in property {prop.Name}.");
                    }
                    // The exception can be thrown partway through, after the sheet has been added
                    // and partly filled.
                    col++;
                }
                row++;
            }
        }
    }
}
