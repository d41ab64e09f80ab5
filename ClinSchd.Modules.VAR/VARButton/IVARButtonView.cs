/*
 * Minimal view for the VAR button: a DataContext plus confirm and alert prompts.
 */
namespace ClinSchd.Modules.VAR.VARButton
{
    public interface IVARButtonView
    {
        object DataContext { get; set; }
        bool ConfirmUser(string message, string caption);
        void AlertUser(string message, string caption);
    }
}
