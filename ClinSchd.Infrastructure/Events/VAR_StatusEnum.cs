/*
 * Three status values; UNKNOWN comes first, so it is the default value.
 */
namespace ClinSchd.Infrastructure.Events
{
  public enum VAR_StatusEnum
  {
    UNKNOWN,
    UP,
    DOWN
  }
}
