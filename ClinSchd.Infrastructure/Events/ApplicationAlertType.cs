/*
 * Three severity levels for an application alert: info, warning and error.
 */
using System.Windows;

namespace ClinSchd.Infrastructure.Events
{
    public enum ApplicationAlertType
    {
        Info, Warning, Error
    }
}
