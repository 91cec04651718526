/*
 * Holds one bracket's range, the base falling in it, and its rate and fixed amount.
 */
namespace CalcEngineDefault
{
    internal class CommissionBracket
    {
        public decimal From { get; set; }
        public decimal UpTo { get; set; }
        public decimal CommissionBaseInBracket { get; set; }
        public decimal CommissionRate { get; set; }
        public decimal CommissionAmountFixed { get; set; }
    }
}
