/*
 * Drives a provider search window for a video visit appointment. Searches run on a background
 * thread through a service request, and picking a result copies it into the appointment view
 * model. Both selection paths keep the time zone and preferred contact already on the
 * appointment's provider, which installing the new provider object would otherwise drop. Both then
 * ask the appointment view model to update. Explicit selection also stores the provider's Ien with
 * the service, and SearchLastItem reads the last searched provider back to seed the search text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.MVVM;

namespace BELBERIA.Presentation.VideoVisit.ViewModels
{
    public class SelectVideoVisitProviderWindowViewModel : SearchViewModelBase<VideoVisitProvider>
    {
        private MakeVideoVisitAppointmentViewModel _makeVideoVisitProviderWindowViewModel { get; }

        public SelectVideoVisitProviderWindowViewModel(
            MakeVideoVisitAppointmentViewModel makeVideoVisitProviderWindowViewModel,
            Window selectVideoVisitProviderWindow) : base(selectVideoVisitProviderWindow)
        {
            _makeVideoVisitProviderWindowViewModel = makeVideoVisitProviderWindowViewModel;
        }

        public override void SelectItemMethod(object selectItemWindow)
        {
            //Timezone is set by clinic or facility, so preserve what they have selected.
            var timezone = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.TimeZone;
            var preferredContact = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.PreferredContact;

            // When nothing is selected, an empty provider is installed in place of the old one,
            // still carrying the preserved time zone and contact.
            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider = SelectedItem ?? new VideoVisitProvider();

            //Restore selected timezone
            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.TimeZone = timezone;

            //Restore selected preferred contact method
            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.PreferredContact = preferredContact;

            // Called only after the provider and its restored fields are in place.
            _makeVideoVisitProviderWindowViewModel.UpdateVistaVideoVisitInfo();

            // Stores the Ien of whichever provider was installed, including the empty one. The
            // argument must be a Window for the cast and close to succeed.
            StoreLastSearchedProvider(_makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.Ien);
            ((Window)selectItemWindow).Close();
        }

        public void StoreLastSearchedProvider(string providerIen)
        {
            var request = new StoreLastSelectedProviderRequestData(providerIen, "PRINENOR(200,");

            new ServiceRequestHandler().ProcessRequest(new ServiceRequest("StoreLastSelectedProvider", request));
        }

        /// <summary>
        /// The search runs off the calling thread, and FilteredItems is assigned after the await
        /// resumes. The length check reads SearchString as it is when the results arrive, so
        /// results are dropped if the text has fallen below two characters by then.
        /// </summary>
        protected override async void FilterItems()
        {
            IServiceResponse serviceResponse = await Task.Run(() =>
            {
                //Create Service request parameters
                SearchVistaVideoVisitProvidersRequestData request = new SearchVistaVideoVisitProvidersRequestData(SearchString);

                //Execute method
                return new ServiceRequestHandler().ProcessRequest(new ServiceRequest("SearchVistaVideoVisitProviders", request));
            });

            if (SearchString.Length >= 2)
            {
                FilteredItems = (List<VideoVisitProvider>)serviceResponse.ResponseObject;
            }
        }

        /// <summary>
        /// Matches the two-character check in FilterItems.
        /// </summary>
        protected override int TriggerSearchLength => 2;

        protected override void SearchLastItem()
        {
            var request = new GetLastSearchedVideoVisitProviderRequestData();

            var result = new ServiceRequestHandler().ProcessRequest(new ServiceRequest("GetLastSearchedVideoVisitProvider", request));

            // A failed lookup leaves SearchString unchanged, and a null provider clears it.
            if (result.Status != ServiceRequestStatus.Failed)
                SearchString = ((VideoVisitProvider)result.ResponseObject)?.Name ?? string.Empty;
        }

        protected override void SelectOnlyFilteredItem(Window selectItemWindow)
        {
            //Timezone is set by clinic or facility, so preserve what they have selected.
            var timezone = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.TimeZone;
            var preferredContact = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.PreferredContact;

            // Unlike SelectItemMethod, this path writes the preserved values onto the found
            // provider before installing it. It does not store that provider as the last selected
            // one.
            SelectedItem = FilteredItems.First();

            //Restore selected timezone and preferred contact method
            SelectedItem.TimeZone = timezone;
            SelectedItem.PreferredContact = preferredContact;

            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider = SelectedItem;
            _makeVideoVisitProviderWindowViewModel.UpdateVistaVideoVisitInfo();

            selectItemWindow.Close();
        }
    }
}
