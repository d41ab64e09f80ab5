namespace ClinSchd.Modules.VAR.VARButton
{
    /// <summary>The ribbon's Veteran Requests button; it is enabled for request users.</summary>
    public class VARButtonPresentationModel : IVARButtonPresentationModel
    {
        public VARButtonPresentationModel(IVARButtonView view)
        {
            View = view;
            View.DataContext = this;
        }

        public bool IsVARRequestUser { get; set; } = true;

        public IVARButtonView View { get; }
    }
}
