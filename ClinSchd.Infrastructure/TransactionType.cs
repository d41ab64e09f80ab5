/*
 * Two transaction kinds; Buy comes first, so it is the default value.
 */
namespace ClinSchd.Infrastructure
{
    public enum TransactionType
    {
      Buy,
      Sell
    }
}
