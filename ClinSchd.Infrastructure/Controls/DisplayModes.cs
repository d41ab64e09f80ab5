/*
 * Choices for showing both date and time, only the date, or only the time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using scontrols = System.Windows.Controls;


namespace ClinSchd.Infrastructure.Controls
{
    public enum DisplayModes
    {
        Both, DateOnly, TimeOnly
    }
}
