/*
 * Backs the VAR button with a request-user flag and its view.
 */
namespace ClinSchd.Modules.VAR.VARButton
{
    public interface IVARButtonPresentationModel
    {
        bool IsVARRequestUser { get; set; }
        IVARButtonView View { get; }
    }
}
