/*
 * Writes AP batches and invoices into Accpac through shared COM views. OpenViews opens seven views
 * and links all of them except the posting view, so the batch, header, detail, payment schedule
 * and the AP0401/AP0402 views act as one unit. CreateBatchAsync adds a batch and
 * CreateInvoiceAsync builds a header, inserts its detail lines and then the header. PostBatchAsync
 * marks the current batch and runs posting over a batch number range. Every method works on the
 * current records of these fields, so OpenViews must run first and Dispose closes the views; each
 * failure is rethrown as an AccpacException built with the connection.
 */
using AccpacCOMAPI;
using ZENVIVO.Accpac.AP.Invoice;
using System;
using System.Threading.Tasks;

namespace ZENVIVO.Accpac.AP.Invoice
{
    class ApInvoiceController : IDisposable
    {
        /// <summary>
        /// Supplied by the caller; this class opens and closes views on it but never closes the
        /// connection itself.
        /// </summary>
        readonly AccpacConnection _accpac;
        /// <summary>
        /// All view fields stay null until OpenViews runs.
        /// </summary>
        AccpacView _viewPost;
        AccpacView _viewBatch;
        AccpacView _viewHeader;
        AccpacView _viewDetails;
        AccpacView _viewPaymentSchedule;
        AccpacView _viewHeaderOf;
        AccpacView _viewDetailOf;

        public void OpenViews()
        {
            // The posting view is opened here but left out of the Compose calls below;
            // PostBatchAsync uses it only with the batch number range.
            _viewPost = _accpac.OpenView("AP0039");
            _viewBatch = _accpac.OpenView("AP0020");
            _viewHeader = _accpac.OpenView("AP0021");
            _viewDetails = _accpac.OpenView("AP0022");
            _viewPaymentSchedule = _accpac.OpenView("AP0023");
            _viewHeaderOf = _accpac.OpenView("AP0402"); //insIAA4020AP ApInvcHdr	
            _viewDetailOf = _accpac.OpenView("AP0401"); //insIAA4010AP ApInvcDetl


            // Each view is given the views it works with, and position within each array matters,
            // so reordering would link the wrong views.
            _viewBatch.Compose(new[] { _viewHeader });
            _viewHeader.Compose(new[] { _viewBatch, _viewDetails, _viewPaymentSchedule, _viewHeaderOf });
            _viewDetails.Compose(new[] { _viewHeader, _viewBatch, _viewDetailOf });
            _viewPaymentSchedule.Compose(new[] { _viewHeader });
            _viewHeaderOf.Compose(new[] { _viewHeader });
            _viewDetailOf.Compose(new[] { _viewDetails });

        }

        /// <summary>
        /// Closes all seven views, including the posting view that was never composed.
        /// </summary>
        public void CloseViews()
        {
            _accpac.CloseView(_viewPost);
            _accpac.CloseView(_viewBatch);
            _accpac.CloseView(_viewHeader);
            _accpac.CloseView(_viewDetails);
            _accpac.CloseView(_viewPaymentSchedule);
            _accpac.CloseView(_viewHeaderOf);
            _accpac.CloseView(_viewDetailOf);
        }

        public ApInvoiceController(AccpacConnection accpac)
        {
            // No views are opened here; OpenViews must be called before any other method.
            this._accpac = accpac;
        }

        /// <summary>
        /// Inserts a new batch by running process command 1, then reads that record back so the
        /// description can be set and saved with an update.
        /// </summary>
        public async Task CreateBatchAsync(string batchDescription)
        {
            try
            {
                //Create processing
                _viewBatch.RecordCreate(tagViewRecordCreateEnum.VIEW_RECORD_CREATE_INSERT);
                _viewBatch.PutWithoutVerification("PROCESSCMD", "1");
                await _viewBatch.ProcessAsync();

                //Set batch description
                _viewBatch.Read();
                _viewBatch.PutWithoutVerification("BTCHDESC", batchDescription);
                await _viewBatch.UpdateAsync();

            }
            catch (Exception ex)
            {
                throw new AccpacException(ex, _accpac, true);

            }
        }

        public async Task CreateInvoiceAsync(ApInvoice invoice)
        {
            try
            {



                // Lines are added to the detail view only after Cancel, and the header is inserted
                // only after every line.
                _viewHeader.RecordCreate(tagViewRecordCreateEnum.VIEW_RECORD_CREATE_DELAYKEY);
                _viewDetails.Cancel();
                _viewHeader.SetFieldIfValueNotNull("IDVEND", invoice.VendorNo);
                _viewHeader.SetFieldIfValueNotNull("IDINVC", invoice.DocumentNo);

                //Validate field change
                _viewHeader.PutWithoutVerification("PROCESSCMD", "4");
                await _viewHeader.ProcessAsync();

                // DocumentType defaults to Invoice and gets its own process step after the vendor
                // and number steps, before the remaining header fields are set.
                _viewHeader.SetFieldIfValueNotNull("TEXTTRX", invoice.DocumentType);
                _viewHeader.PutWithoutVerification("PROCESSCMD", "4");
                await _viewHeader.ProcessAsync();

                _viewHeader.SetFieldIfValueNotNull("DATEINVC", invoice.DocumentDate);
                //Header
                _viewHeader.SetFieldIfValueNotNull("DATEBUS", invoice.PostingDate);
                _viewHeader.SetFieldIfValueNotNull("IDRMITTO", invoice.RemitToLocation);
                _viewHeader.SetFieldIfValueNotNull("SWHOLD", invoice.OnHold);
                _viewHeader.SetFieldIfValueNotNull("INVCDESC", invoice.Description);
                _viewHeader.SetFieldIfValueNotNull("PONBR", invoice.PONo);
                _viewHeader.SetFieldIfValueNotNull("ORDRNBR", invoice.SONo);

                //Payment Header
                _viewHeader.SetFieldIfValueNotNull("TERMCODE", invoice.TermsCode);
                _viewHeader.SetFieldIfValueNotNull("DATEDUE", invoice.DueDate);

                _viewHeader.SetFieldIfValueNotNull("TAXCLASS1", invoice.TaxClass1);
                _viewHeader.SetFieldIfValueNotNull("TAXCLASS2", invoice.TaxClass2);
                _viewHeader.SetFieldIfValueNotNull("TAXCLASS3", invoice.TaxClass3);
                _viewHeader.SetFieldIfValueNotNull("TAXCLASS4", invoice.TaxClass4);
                _viewHeader.SetFieldIfValueNotNull("TAXCLASS5", invoice.TaxClass5);

                _viewHeader.SetFieldIfValueNotNull("AMTTAX1", invoice.TaxAmount1);
                _viewHeader.SetFieldIfValueNotNull("AMTTAX2", invoice.TaxAmount2);
                _viewHeader.SetFieldIfValueNotNull("AMTTAX3", invoice.TaxAmount3);
                _viewHeader.SetFieldIfValueNotNull("AMTTAX4", invoice.TaxAmount4);
                _viewHeader.SetFieldIfValueNotNull("AMTTAX5", invoice.TaxAmount5);

                _viewHeader.SetFieldIfValueNotNull("AMTGROSTOT", invoice.DocumentTotal);




                //Write detail lines

                foreach (var detail in invoice.Details)
                {
                    // For each line a record is created without insert and processed, then the
                    // distribution, account, text, amount, comment and five tax class and amount
                    // pairs are set, and the line is inserted; these calls come before the header
                    // insert.
                    _viewDetails.RecordCreate(tagViewRecordCreateEnum.VIEW_RECORD_CREATE_NOINSERT);
                    await _viewDetails.ProcessAsync();
                    _viewDetails.SetFieldIfValueNotNull("IDDIST", detail.DistCode);
                    _viewDetails.SetFieldIfValueNotNull("IDGLACCT", detail.AccountNo);
                    _viewDetails.SetFieldIfValueNotNull("TEXTDESC", detail.Description);
                    _viewDetails.SetFieldIfValueNotNull("AMTDIST", detail.Amount);
                    _viewDetails.SetFieldIfValueNotNull("COMMENT", detail.Comments);

                    _viewDetails.SetFieldIfValueNotNull("TAXCLASS1", detail.TaxClass1);
                    _viewDetails.SetFieldIfValueNotNull("TAXCLASS2", detail.TaxClass2);
                    _viewDetails.SetFieldIfValueNotNull("TAXCLASS3", detail.TaxClass3);
                    _viewDetails.SetFieldIfValueNotNull("TAXCLASS4", detail.TaxClass4);
                    _viewDetails.SetFieldIfValueNotNull("TAXCLASS5", detail.TaxClass5);

                    _viewDetails.SetFieldIfValueNotNull("AMTTAX1", detail.TaxAmount1);
                    _viewDetails.SetFieldIfValueNotNull("AMTTAX2", detail.TaxAmount2);
                    _viewDetails.SetFieldIfValueNotNull("AMTTAX3", detail.TaxAmount3);
                    _viewDetails.SetFieldIfValueNotNull("AMTTAX4", detail.TaxAmount4);
                    _viewDetails.SetFieldIfValueNotNull("AMTTAX5", detail.TaxAmount5);

                    await _viewDetails.InsertAsync();
                }


                // Written last, after all detail lines have been inserted against this header.
                await _viewHeader.InsertAsync();
            }
            catch (Exception ex)
            {
                throw new AccpacException(ex, _accpac, true);

            }
        }
        /// <summary>
        /// Acts on the batch currently held in the batch view; with batchNoFrom and batchNoTo both
        /// 5, only batch 5 falls in the posting range.
        /// </summary>
        public async Task PostBatchAsync(decimal batchNoFrom, decimal batchNoTo)
        {

            try
            {
                //Set Batch STATUS = 7 POSTING IN PROGRESS
                _viewBatch.PutWithoutVerification("PROCESSCMD", "2");
                await _viewBatch.ProcessAsync();

                //Batch Posting
                _viewBatch.SetFieldValue("BTCHSTTS", "7"); //AP0020.BTCHSTTS
                await _viewBatch.UpdateAsync();
                _viewBatch.PutWithoutVerification("PROCESSCMD", "0");
                await _viewBatch.ProcessAsync();

                //AP0039
                _viewPost.PutWithoutVerification("BATCHIDFR", batchNoFrom);
                _viewPost.PutWithoutVerification("BATCHIDTO", batchNoTo);
                await _viewPost.ProcessAsync();
            }
            catch (Exception ex)
            {
                throw new AccpacException(ex, _accpac, true);
            }
        }

        /// <summary>
        /// Closes the views only; the connection passed to the constructor stays open.
        /// </summary>
        public void Dispose()
        {
            CloseViews();
        }
    }
}
