/*
 * Loads, updates and upserts payroll timecards through six Accpac views whose IDs are built from
 * the payroll type prefix. OpenViews must be called first: it opens the views and composes them so
 * that header, detail, optional-field and job views follow each other. Loading browses headers
 * and, for each fetched header, its detail lines into PayrollTimecardHeader and
 * PayrollTimecardDetail objects. Writing reads the header by key, writes each detail line, then
 * saves the header last. Every view is shared instance state, so one controller should run a
 * single operation at a time. Dispose closes the views.
 */
using AccpacCOMAPI;
using Helpers;

namespace ZENVIVO.Accpac.Payroll.Timecard;

internal class PayrollTimecardController : IDisposable
{
    /// <summary>
    /// Supplied by the caller; CloseViews hands the views back to it but never disposes the
    /// connection.
    /// </summary>
    private readonly AccpacConnection _accpac;
    private readonly string _payrollType;

    /// <summary>
    /// Header view, suffix 0031, and the detail view, suffix 0032, that the public methods read and
    /// write directly.
    /// </summary>
    private AccpacView _viewHeader;
    private AccpacView _viewDetails;

    /// <summary>
    /// These views are only opened, composed and closed here. They take part through composition
    /// and Process calls, not through direct field access.
    /// </summary>
    private AccpacView _viewHeaderOf;
    private AccpacView _viewDetailOf;
    private AccpacView _viewJobDetails;     // PR_TIMECARD
    private AccpacView _viewJobDetailOf;

    /// <summary>
    /// When true, a newly created header or detail record gets PROCESSCMD set to 1 and is processed
    /// before its other fields are set.
    /// </summary>
    public bool AutoInsertHeaderOptionalFields { get; set; } = true;
    public bool AutoInsertDetailOptionalFields { get; set; } = true;

    public PayrollTimecardController(AccpacConnection accpac, string payrollType)
    {
        _accpac = accpac;
        _payrollType = payrollType;
    }


    /// <summary>
    /// The ID suffixes are appended to the payroll type, so a prefix P gives P0031, P0032 and so
    /// on.
    /// </summary>
    public void OpenViews()
    {
        _viewHeader = _accpac.OpenView($"{_payrollType}0031");
        _viewDetails = _accpac.OpenView($"{_payrollType}0032");
        _viewHeaderOf = _accpac.OpenView($"{_payrollType}0127");
        _viewDetailOf = _accpac.OpenView($"{_payrollType}0128");
        _viewJobDetails = _accpac.OpenView($"{_payrollType}0042");
        _viewJobDetailOf = _accpac.OpenView($"{_payrollType}0141");

        // Each link is composed from both sides: header with details and header optional fields,
        // details with job details and detail optional fields, and job details with their optional
        // fields.
        _viewHeader.Compose(new AccpacView[] { _viewDetails, _viewHeaderOf });
        _viewDetails.Compose(new AccpacView[] { _viewHeader, _viewDetailOf, _viewJobDetails });
        _viewHeaderOf.Compose(new AccpacView[] { _viewHeader });
        _viewDetailOf.Compose(new AccpacView[] { _viewDetails });
        _viewJobDetails.Compose(new AccpacView[] { _viewDetails, _viewJobDetailOf });
        _viewJobDetailOf.Compose(new AccpacView[] { _viewJobDetails });
    }
    /// <summary>
    /// Closes all six views in a fixed order, and is also called by Dispose.
    /// </summary>
    public void CloseViews()
    {
        _accpac.CloseView(_viewHeader);
        _accpac.CloseView(_viewDetails);
        _accpac.CloseView(_viewHeaderOf);
        _accpac.CloseView(_viewDetailOf);
        _accpac.CloseView(_viewJobDetails);
        _accpac.CloseView(_viewJobDetailOf);
    }

    /// <summary>
    /// Every argument is an optional filter. Only the non-null ones become conditions, and booleans
    /// become 1 or 0. PEREND is written unquoted as yyyyMMdd here.
    /// </summary>
    public async Task<List<PayrollTimecardHeader>> LoadTimecardsAsync(
        string? employeeNo = null,
        string? timecardNo = null,
        DateTime? periodEnd = null,
        bool? reuseTimecard = null,
        bool? active = null)
    {
        try
        {
            List<PayrollTimecardHeader> timecards = new List<PayrollTimecardHeader>();

            List<string> filters = new List<string>();

            if (employeeNo != null)
                filters.Add($"EMPLOYEE = \"{employeeNo}\"");

            if (timecardNo != null)
                filters.Add($"TIMECARD = \"{timecardNo}\"");

            if (periodEnd != null)
                filters.Add($"PEREND = {periodEnd.Value.ToString("yyyyMMdd")}");

            if (reuseTimecard != null)
                filters.Add($"REUSECARD = {(reuseTimecard.Value ? "1" : "0")}");

            if (active != null)
                filters.Add($"ACTIVE = {(active.Value ? "1" : "0")}");

            // The collected conditions are combined through the Helpers ToString overload with "
            // and " as the separator.
            string stmt = filters.ToString(" and ");

            // The header view is initialised before browsing so that values from an earlier
            // operation on this shared view do not carry over.
            _viewHeader.Init();
            await _viewHeader.BrowseAsync(stmt, true);
            while (await _viewHeader.FetchAsync())
            {
                PayrollTimecardHeader timecard = new PayrollTimecardHeader();
                GetHeaderFieldValues(timecard);
                timecards.Add(timecard);

                // The detail browse has no filter of its own. It depends on the composition from
                // OpenViews to give the lines of the header just fetched, so it must run inside
                // the header loop after each Fetch.
                await _viewDetails.BrowseAsync("", true);
                while (await _viewDetails.FetchAsync())
                {
                    PayrollTimecardDetail detail = new PayrollTimecardDetail();
                    GetDetailFieldValues(detail);
                    timecard.Details.Add(detail);
                }
            }

            return timecards;
        }
        catch (Exception ex)
        {
            // Any failure, from browsing or from a cast inside the getters, is rethrown as
            // AccpacException together with the connection.
            throw new AccpacException(ex, _accpac, true);
        }
    }

    /// <summary>
    /// Updates an existing timecard only, and returns false without writing anything if the header
    /// key is not found. Detail lines are matched by LINENUM, so a detail with an unknown LineNum
    /// is created as a new line.
    /// </summary>
    public async Task<bool> UpdateTimecardAsync(PayrollTimecardHeader timecard)
    {
        try
        {
            _viewHeader.Init();
            SetHeaderKeyFieldValues(timecard);
            // The key fields were put just before this Read, so the Read loads exactly that
            // employee, period end and timecard.
            if (!await _viewHeader.ReadAsync())
                return false;

            SetHeaderNonKeyFieldValues(timecard);
            foreach (PayrollTimecardDetail detail in timecard.Details)
            {
                // Each detail line is keyed by the header's three key fields plus LINENUM before
                // the Read that decides between Update and Insert.
                _viewDetails.Init();
                _viewDetails.SetFieldIfValueNotNull("EMPLOYEE", timecard.EmployeeNo);
                _viewDetails.SetFieldIfValueNotNull("PEREND", timecard.PeriodEndDate);
                _viewDetails.SetFieldIfValueNotNull("TIMECARD", timecard.TimecardNo);
                _viewDetails.SetFieldIfValueNotNull("LINENUM", detail.LineNum);

                bool blnExistingLine = await _viewDetails.ReadAsync();
                // create new line if not existing
                if (!blnExistingLine)   // note: EARNDED must only be specified when record create
                {
                    _viewDetails.RecordCreate(tagViewRecordCreateEnum.VIEW_RECORD_CREATE_NOINSERT);
                    // This EARNDED write goes through the connection's SetFieldIfValueNotNull
                    // rather than the view extension used elsewhere in this class.
                    _accpac.SetFieldIfValueNotNull(_viewDetails, "EARNDED", detail.EarnDed);

                    // process the detail to auto create flex ope opt fields
                    if (AutoInsertDetailOptionalFields)
                    {
                        _viewDetails.SetFieldValue("PROCESSCMD", 1);
                        // This Process call runs synchronously, unlike the awaited ProcessAsync in
                        // UpsertTimecardAsync.
                        _viewDetails.Process();
                        // don't need to re-specify key fields after process
                        // the read occurs inside the process function
                    }
                }

                // Non-key fields are written after any Process step, so the caller's values take
                // precedence over defaults set up by processing.
                SetDetailFieldValues(detail);

                // update the detail line
                if (blnExistingLine)
                    await _viewDetails.UpdateAsync();
                else
                    await _viewDetails.InsertAsync();
            }

            // The header is saved only after every detail line is written. If any line throws,
            // this update is never reached.
            await _viewHeader.UpdateAsync();
            return true;
        }
        catch (Exception ex)
        {
            throw new AccpacException(ex, _accpac, true);
        }
    }
     
    /// <summary>
    /// Creates the timecard header if it is missing. Detail lines are matched by earning or
    /// deduction code, not by LineNum. After each line is saved, its LineNum is copied back from
    /// the view, so the caller learns the numbers of new lines.
    /// </summary>
    public async Task UpsertTimecardAsync(PayrollTimecardHeader timecard)
    {
        try
        {
            _viewHeader.Init();

            SetHeaderKeyFieldValues(timecard);

            bool blnExistingTimecard = await _viewHeader.ReadAsync();
            if (!blnExistingTimecard)   // note: TIMECARD must only be specified when record create
            {
                _viewHeader.RecordCreate(tagViewRecordCreateEnum.VIEW_RECORD_CREATE_NOINSERT);
                // The key values are put again after RecordCreate so that the new blank record
                // carries them.
                SetHeaderKeyFieldValues(timecard);

                // process the details to auto create flex ope opt fields
                if (AutoInsertHeaderOptionalFields)
                {
                    _viewHeader.SetFieldValue("PROCESSCMD", 1);
                    await _viewHeader.ProcessAsync();
                    // don't need to re-specify key fields after process
                    // the read occurs inside the process function
                }
            }

            // Non-key header fields are set for both found and new headers, before any detail line
            // is touched.
            SetHeaderNonKeyFieldValues(timecard);
            foreach (PayrollTimecardDetail detail in timecard.Details)
            {
                // Each line is looked up by EMPLOYEE, TIMECARD and EARNDED, and also by PEREND
                // unless the header reuses the timecard. A null ReuseTimecard counts as false, so
                // PEREND is included. With true, a line from another period end that has the same
                // code can match.
                List<string> filters = new List<string>();
                filters.Add($"EMPLOYEE = \"{timecard.EmployeeNo}\"");
                filters.Add($"TIMECARD = \"{timecard.TimecardNo}\"");
                // only include the period end date to determine the existing detail line if not reusing timecard
                if (!(timecard.ReuseTimecard ?? false))
                    filters.Add($"PEREND = \"{AccpacUtility.DateToAccpacDate(timecard.PeriodEndDate)}\"");
                filters.Add($"EARNDED = \"{detail.EarnDed}\"");

                string stmt = filters.ToString(" and ");

                _viewDetails.Init();
                await _viewDetails.BrowseAsync(stmt, true);

                // Only the first fetched match is updated. A second line with the same code is
                // never reached by this lookup.
                bool blnExistingLine = await _viewDetails.FetchAsync();
                // create new line if not existing
                if (!blnExistingLine)   // note: EARNDED must only be specified when record create
                {
                    _viewDetails.RecordCreate(tagViewRecordCreateEnum.VIEW_RECORD_CREATE_NOINSERT);
                    _viewDetails.SetFieldIfValueNotNull("EARNDED", detail.EarnDed);

                    // process the detail to auto create flex ope opt fields
                    if (AutoInsertDetailOptionalFields)
                    {
                        _viewDetails.SetFieldValue("PROCESSCMD", 1);
                        await _viewDetails.ProcessAsync();
                        // don't need to re-specify key fields after process
                        // the read occurs inside the process function
                    }
                }

                SetDetailFieldValues(detail);

                // update the detail line
                if (blnExistingLine)
                    await _viewDetails.UpdateAsync();
                else
                    await _viewDetails.InsertAsync();

                // After Insert this reads the line number of the record just written, and after
                // Update the number of the matched line.
                detail.LineNum = _viewDetails.GetFieldValue<int>("LINENUM");
            }

            // Whether the header is updated or inserted depends on the Read at the start, and it
            // is saved only after all detail lines.
            if (blnExistingTimecard)
                await _viewHeader.UpdateAsync();
            else
                await _viewHeader.InsertAsync();
        }
        catch (Exception ex)
        {
            throw new AccpacException(ex, _accpac, true);
        }
    }


    /// <summary>
    /// Copies the current header record into the model, so it must run right after a successful
    /// Fetch. Each value is cast directly, so a field whose stored type differs from the requested
    /// type throws.
    /// </summary>
    private void GetHeaderFieldValues(PayrollTimecardHeader timecard)
    {
        timecard.EmployeeNo = _viewHeader.GetFieldValue<string>("EMPLOYEE");
        timecard.TimecardNo = _viewHeader.GetFieldValue<string>("TIMECARD");
        timecard.ReuseTimecard = _viewHeader.GetFieldValue<bool>("REUSECARD");
        timecard.PeriodEndDate = _viewHeader.GetFieldValue<DateTime?>("PEREND");
        timecard.Description = _viewHeader.GetFieldValue<string?>("TCARDDESC");
        timecard.TimesLate = _viewHeader.GetFieldValue<int>("TIMESLATE");
        timecard.Active = _viewHeader.GetFieldValue<bool>("ACTIVE");
        timecard.PrintSeparateCheck = _viewHeader.GetFieldValue<bool>("SEPARATECK");
        timecard.OvertimeOverride = _viewHeader.GetFieldValue<bool>("OTOVERRIDE");
    }
    private void GetDetailFieldValues(PayrollTimecardDetail detail)
    {
        detail.LineNum = _viewDetails.GetFieldValue<int>("LINENUM");
        detail.EarnDed = _viewDetails.GetFieldValue<string>("EARNDED");
        detail.Date = _viewDetails.GetFieldValue<DateTime?>("EARDEDDATE");
        detail.StartTime = _viewDetails.GetFieldValue<int>("STARTTIME");
        detail.StopTime = _viewDetails.GetFieldValue<int>("STOPTIME");
        detail.Hours = _viewDetails.GetFieldValue<decimal>("HOURS");
        detail.RateAmtPct = _viewDetails.GetFieldValue<decimal>("RATE");
        detail.DistCode = _viewDetails.GetFieldValue<string>("DISTCODE");
        detail.RegularExpenseAccount = _viewDetails.GetFieldValue<string>("EXPACCT");
        detail.OvertimeSchedule = _viewDetails.GetFieldValue<string>("OTSCHED");
        detail.ShiftSchedule = _viewDetails.GetFieldValue<string>("SHIFTSCHED");
        detail.DaysWorked = _viewDetails.GetFieldValue<int>("DAYS");
        detail.WorkClassificationCode = _viewDetails.GetFieldValue<string>("WORKCODE");
    }

    /// <summary>
    /// These three fields form the header key used by Read, so they are put before every header
    /// Read and again after RecordCreate.
    /// </summary>
    private void SetHeaderKeyFieldValues(PayrollTimecardHeader timecard)
    {
        _viewHeader.SetFieldIfValueNotNull("EMPLOYEE", timecard.EmployeeNo);
        _viewHeader.SetFieldIfValueNotNull("PEREND", timecard.PeriodEndDate);
        _viewHeader.SetFieldIfValueNotNull("TIMECARD", timecard.TimecardNo);
    }
    /// <summary>
    /// The nullable model properties are passed unchanged to SetFieldIfValueNotNull, including when
    /// they are null.
    /// </summary>
    private void SetHeaderNonKeyFieldValues(PayrollTimecardHeader timecard)
    {
        _viewHeader.SetFieldIfValueNotNull("REUSECARD", timecard.ReuseTimecard);
        _viewHeader.SetFieldIfValueNotNull("TCARDDESC", timecard.Description);
        _viewHeader.SetFieldIfValueNotNull("TIMESLATE", timecard.TimesLate);
        _viewHeader.SetFieldIfValueNotNull("ACTIVE", timecard.Active);
        _viewHeader.SetFieldIfValueNotNull("SEPARATECK", timecard.PrintSeparateCheck);
        _viewHeader.SetFieldIfValueNotNull("OTOVERRIDE", timecard.OvertimeOverride);
    }
    /// <summary>
    /// LINENUM and EARNDED are left out because they are set as key or create-time fields by the
    /// callers.
    /// </summary>
    private void SetDetailFieldValues(PayrollTimecardDetail detail)
    {
        _viewDetails.SetFieldIfValueNotNull("EARDEDDATE", detail.Date);
        _viewDetails.SetFieldIfValueNotNull("STARTTIME", detail.StartTime);
        _viewDetails.SetFieldIfValueNotNull("STOPTIME", detail.StopTime);
        _viewDetails.SetFieldIfValueNotNull("HOURS", detail.Hours);
        _viewDetails.SetFieldIfValueNotNull("RATE", detail.RateAmtPct);
        _viewDetails.SetFieldIfValueNotNull("DISTCODE", detail.DistCode);
        _viewDetails.SetFieldIfValueNotNull("EXPACCT", detail.RegularExpenseAccount);
        _viewDetails.SetFieldIfValueNotNull("OTSCHED", detail.OvertimeSchedule);
        _viewDetails.SetFieldIfValueNotNull("SHIFTSCHED", detail.ShiftSchedule);
        _viewDetails.SetFieldIfValueNotNull("DAYS", detail.DaysWorked);
        _viewDetails.SetFieldIfValueNotNull("WORKCODE", detail.WorkClassificationCode);
    }

    /// <summary>
    /// Closes every view through CloseViews but leaves the connection open.
    /// </summary>
    public void Dispose()
    {
        CloseViews();
    }
}
