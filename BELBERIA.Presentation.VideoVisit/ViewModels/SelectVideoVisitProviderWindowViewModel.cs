/*
 * Provider search and selection for the appointment view model passed to the constructor.
 * FilterItems sends the search text to a service request on a worker thread and stores the
 * returned list as FilteredItems. Both selection paths keep the TimeZone and PreferredContact of
 * the provider currently on VistaVideoVisitInfo, put the chosen provider in its place, call
 * UpdateVistaVideoVisitInfo and close the window. SearchLastItem fills the search box with the
 * name of the last stored provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BELBERIA.Domain.Entities.ServiceRequest;
using BELBERIA.Domain.Entities.VideoVisit;
using BELBERIA.Domain.Entities.VideoVisit.Requests;
using BELBERIA.Domain.Interfaces;
using BELBERIA.Infrastructure;
using BELBERIA.Presentation.Infrastructure.MVVM;
using System.Threading.Tasks;

namespace BELBERIA.Presentation.VideoVisit.ViewModels
{
    public class SelectVideoVisitProviderWindowViewModel : SearchViewModelBase<VideoVisitProvider>
    {
        private MakeVideoVisitAppointmentViewModel _makeVideoVisitProviderWindowViewModel { get; }

        public SelectVideoVisitProviderWindowViewModel(MakeVideoVisitAppointmentViewModel makeVideoVisitProviderWindowViewModel, Window selectVideoVisitProviderWindow) : base(selectVideoVisitProviderWindow)
        {
            _makeVideoVisitProviderWindowViewModel = makeVideoVisitProviderWindowViewModel;
        }

        public override void SelectItemMethod(object selectItemWindow)
        {
            // These two values are read before Provider is replaced, since the new object would
            // otherwise not carry them.
            string timeZone = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.TimeZone;
            string preferredContact = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.PreferredContact;
            // With no selection, an empty provider is assigned, and it still receives the
            // preserved time zone and contact preference.
            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider = SelectedItem ?? new VideoVisitProvider();
            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.TimeZone = timeZone;
            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.PreferredContact = preferredContact;
            _makeVideoVisitProviderWindowViewModel.UpdateVistaVideoVisitInfo();
            // The Ien is read after the assignment, so the stored value belongs to the provider
            // just set, or to the empty one.
            StoreLastSearchedProvider(_makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.Ien);
            ((Window)selectItemWindow).Close();
        }

        public void StoreLastSearchedProvider(string providerIen)
        {
            var getProviderRequestData = new StoreLastSelectedProviderRequestData(providerIen, "PRINENOR(200,");
            new ServiceRequestHandler().ProcessRequest(new ServiceRequest("StoreLastSelectedProvider", getProviderRequestData));
        }

        protected override async void FilterItems()
        {
            // The service call runs through Task.Run, and the code after await continues on the
            // captured context before FilteredItems is set.
            var serviceResponse = await Task.Run(() =>
            {
                var searchVistaVideoVisitProvidersRequestData =
                             new SearchVistaVideoVisitProvidersRequestData(SearchString);
                return new ServiceRequestHandler().
                         ProcessRequest(new ServiceRequest("SearchVistaVideoVisitProviders", searchVistaVideoVisitProvidersRequestData));
            });
            // The length is checked again after the call returns, so results are dropped if the
            // search text fell below two characters while the request was running.
            if(SearchString.Length >= 2)
            {
                // The response object is cast directly to List<VideoVisitProvider>.
                FilteredItems = (List<VideoVisitProvider>)serviceResponse.ResponseObject;
            }
        }

        /// <summary>
        /// This is the same minimum of two characters that FilterItems checks before it assigns
        /// results.
        /// </summary>
        protected override int TriggerSearchLength => 2;

        protected override void SearchLastItem()
        {
            var getLastSearchedProviderRequestData = new GetLastSearchedVideoVisitProviderRequestData();
            IServiceResponse getLastSearchedProviderResponseData = new ServiceRequestHandler()
                       .ProcessRequest(new ServiceRequest("GetLastSearchedVideoVisitProvider", getLastSearchedProviderRequestData));

            // The search text is changed only when the request completes. A missing provider or a
            // missing name gives an empty string.
            if (getLastSearchedProviderResponseData.Status == ServiceRequestStatus.Completed)
                SearchString = ((VideoVisitProvider)getLastSearchedProviderResponseData.ResponseObject)?.Name ?? string.Empty;
        }
        /// <summary>
        /// FilteredItems must hold at least one item, because First throws on an empty sequence.
        /// </summary>
        protected override void SelectOnlyFilteredItem(Window selectItemWindow)
        {
            var timeZone = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.TimeZone;
            var preferredContact = _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider.PreferredContact;
            SelectedItem = FilteredItems.First();
            // The preserved values are written onto the filtered item itself, which then becomes
            // the Provider. This path does not call StoreLastSearchedProvider.
            SelectedItem.TimeZone = timeZone;
            SelectedItem.PreferredContact = preferredContact;
            _makeVideoVisitProviderWindowViewModel.VistaVideoVisitInfo.Provider = SelectedItem;
            _makeVideoVisitProviderWindowViewModel.UpdateVistaVideoVisitInfo();
            selectItemWindow.Close();
        }
    }
}
