using System;
using System.Linq;
using System.Globalization;
using Helpers;

namespace ZENVIVO.Accpac
{
	/// <summary>
	/// Conversion utility functions
	/// </summary>
	public static class AccpacUtility
	{
		/// <summary>
		/// Convert a .NET DateTime to an Accpac DateTime
		/// </summary>
		/// <param name="dt">.NET DateTime</param>
		/// <returns>Accpac DateTime</returns>
		public static string DateToAccpacDate(DateTime? dt)
		{
			// Null becomes "0", which AccpacDateToDate turns back into null.
			if (dt != null)
				return dt.Value.ToString("yyyyMMdd");
			else
				// not the best way to do this as the database has different null values depending on the table!
				return "0";
		}

		/// <summary>
		/// Convert an Accpac DateTime to a .NET DateTime
		/// </summary>
		/// <param name="strDate">Accpac DateTime</param>
		/// <returns>.NET DateTime</returns>
		public static DateTime? AccpacDateToDate(string strDate)
		{
			if (String.IsNullOrEmpty(strDate))
				return null;

			// not the best way to do this as the database has different null values depending on the table
			if (strDate == "0")
				return null;

			if (strDate.Length != 8)
				throw new Exception("strDate must be 8 characters long");

			DateTime myDate;

			string strYear = strDate.Left(4);
			string strMonth = strDate.Substring(4, 2);
			string strDay = strDate.Substring(6, 2);

			int intYear, intMonth, intDay;
			if (!Int32.TryParse(strYear, out intYear) ||
				!Int32.TryParse(strMonth, out intMonth) ||
				!Int32.TryParse(strDay, out intDay))
			{
				throw new Exception("Cannot convert value '" + strDate + "' to Accpac Date");
			}

			// Digits that parse but form no real date, such as month 13, make the DateTime
			// constructor throw.
			myDate = new DateTime(intYear, intMonth, intDay);

			return myDate;
		}

		/// <summary>
		/// Convert an Accpac DateTime to a .NET DateTime
		/// </summary>
		/// <param name="decimalDate">Accpac DateTime as Decimal</param>
		/// <returns>.NET DateTime</returns>
		public static DateTime? AccpacDateToDate(decimal decimalDate)
		{
			// A decimal such as 20240115 becomes "20240115"; invariant culture keeps the decimal
			// separator out of local settings.
			return AccpacDateToDate(decimalDate.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Convert a date to an accpac date
		/// </summary>
		/// <param name="dt">Date</param>
		/// <returns>Accpac date</returns>
		public static string ToAccpacDate(this DateTime? dt)
		{
			return DateToAccpacDate(dt);
		}

		/// <summary>
		/// Convert a date to an accpac date
		/// </summary>
		/// <param name="dt">Date and time</param>
		public static string ToAccpacDate(this DateTime dt)
		{
			return DateToAccpacDate(dt);
		}

		// audit stamps
		public static DateTime AccpacAuditStampToDate(decimal auditStamp)
		{
			// A 16-digit stamp is yyyyMMddHHmmssff; the last two digits are parsed but not used,
			// so the result is accurate only to the second.
			string strDateTime = auditStamp.ToString();

			if (strDateTime.Length != 16)
				throw new ArgumentException("Audit Stamp must be 16 digits in yyyyMMddHHmmssff format.");

			DateTime myDateTime;

			string strYear = strDateTime.Left(4);
			string strMonth = strDateTime.Substring(4, 2);
			string strDay = strDateTime.Substring(6, 2);
			string strHour = strDateTime.Substring(8, 2);
			string strMinute = strDateTime.Substring(10, 2);
			string strSecond = strDateTime.Substring(12, 2);
			string strMilisecond = strDateTime.Substring(14, 2);

			int intYear, intMonth, intDay, intHour, intMinute, intSecond, intMilisecond;
			if (!Int32.TryParse(strYear, out intYear) ||
				!Int32.TryParse(strMonth, out intMonth) ||
				!Int32.TryParse(strDay, out intDay) ||
				!Int32.TryParse(strHour, out intHour) ||
				!Int32.TryParse(strMinute, out intMinute) ||
				!Int32.TryParse(strSecond, out intSecond) ||
				!Int32.TryParse(strMilisecond, out intMilisecond))
			{
				throw new Exception("Cannot convert value '" + strDateTime + "'" +
						" to Date. Audit Stamp must be 16 digits in yyyyMMddHHmmssff" +
						" format representing a UTC date and time.");
			}

			myDateTime = new DateTime(intYear, intMonth, intDay, intHour, intMinute, intSecond);
			// The built DateTime has an unspecified kind, so ToLocalTime reads it as UTC and
			// shifts it to local time.
			myDateTime = myDateTime.ToLocalTime();

			return myDateTime;
		}

		public static void GetFiscalYearAndPeriodForDate(AccpacConnection accpac,
														DateTime dt,
														out int fiscalYear,
														out int fiscalPeriod)
		{
			var maxPeriod = GetNumberOfFiscalPeriods(accpac);
			// With 12 periods the filter becomes BGNDATE1 <= 20240115 and ENDDATE12 >= 20240115,
			// picking the fiscal year whose span covers the date.
			var sqlString = String.Format("select * from CSFSC where " +
							"BGNDATE1 <= {0} and " +
							"ENDDATE{1} >= {0}", ToAccpacDate(dt), maxPeriod);

			var fiscalView = accpac.OpenQueryView(sqlString);

			if (!fiscalView.Fetch())
			{
				accpac.CloseView(fiscalView);
				throw new Exception("Date " + dt.ToShortDateString() + " is not in the fiscal calendar.");
			}

			// Periods are tested in order and the first one containing the date wins; period
			// numbers start at 1.
			for (var i = 1; i <= maxPeriod; i++)
			{
				object bgnFld = "BGNDATE" + i.ToString();
				object endFld = "ENDDATE" + i.ToString();

				DateTime bgnDate = AccpacDateToDate(fiscalView.Fields.Item(ref bgnFld).Value.ToString());
				DateTime endDate = AccpacDateToDate(fiscalView.Fields.Item(ref endFld).Value.ToString());

				// inclusive of both the first and the last day of the period, whatever the time of day
				if ((dt.Date >= bgnDate) && (dt.Date <= endDate))
				{
					object yearFld = "FSCYEAR";
					// The view is closed before returning so it does not stay in the connection's
					// open list.
					fiscalYear = int.Parse(fiscalView.Fields.Item(ref yearFld).Value); fiscalPeriod = i;
					accpac.CloseView(fiscalView);
					return;
				}
			}

			// close..
			accpac.CloseView(fiscalView);
			// ..and throw an error
			throw new Exception("Date " + dt.ToShortDateString() + " is not in the fiscal calendar.");
		}

		/// <summary>
		/// Reads the period count from the company profile; it sets how many BGNDATE/ENDDATE pairs
		/// the fiscal year lookup checks.
		/// </summary>
		public static int GetNumberOfFiscalPeriods(AccpacConnection accpac)
		{
			var sqlString = "select PERDFSC from CSCOM";
			var compView = accpac.OpenQueryView(sqlString);

			if (!compView.Fetch())
			{
				accpac.CloseView(compView);
				throw new Exception("Company Profile is not initialized.");
			}

			object periodFld = "PERDFSC";
			var periodCount = (int)compView.Fields.Item(ref periodFld).Value;
			accpac.CloseView(compView);

			return periodCount;
		}

		/// <summary>
		/// Doubles each apostrophe so the value can sit inside a single-quoted SQL literal; null
		/// and empty pass through unchanged.
		/// </summary>
		public static string SqlSanitize(string value)
		{

			// sql injection & running scripts & need for counting values are mitigated by the views for API
			// thus only need to mitigate the use of apostrophes

			if (String.IsNullOrEmpty(value))
				return value;

			return value.Replace("'", "''");
		}

	}
}
