/*
 * Result of posting a total. Pending is the zero default.
 */
namespace Model.Report;

public enum PostingStatusEnum
{
    Pending,
    Success,
    Error,
}
