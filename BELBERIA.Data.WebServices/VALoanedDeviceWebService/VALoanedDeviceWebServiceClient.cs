using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BELBERIA.Data.WebServices.VideoVisitWebService;
using Newtonsoft.Json;

namespace BELBERIA.Data.WebServices.VALoanedDeviceWebService
{
    /// <summary>
    /// HTTP + JSON client of the loaned device service: the devices lent to a patient, by ICN. A
    /// reply that is not a success status throws the same SwaggerException as the video visit
    /// client.
    /// </summary>
    public class VALoanedDeviceWebServiceClient
    {
        private readonly string _baseUrl;
        private readonly HttpClient _httpClient;

        public VALoanedDeviceWebServiceClient(string baseUrl, HttpClient httpClient)
        {
            _baseUrl = baseUrl;
            _httpClient = httpClient;
        }

        public async Task<DevicesResponse> FetchDevicesByIcnAsync(string icn)
        {
            var url = _baseUrl.TrimEnd('/') + "/devices?icn=" + System.Uri.EscapeDataString(icn);
            using (var response = await _httpClient.GetAsync(url).ConfigureAwait(false))
            {
                var responseText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new SwaggerException("The HTTP status code of the response was not expected (" + (int)response.StatusCode + ").", (int)response.StatusCode, responseText, null);
                return JsonConvert.DeserializeObject<DevicesResponse>(responseText, VideoVisitWebServiceClient.JsonSettings);
            }
        }
    }

    public class DevicesResponse
    {
        public List<Device> Data { get; set; }
    }

    public class Device
    {
        public DeviceAttributes Attributes { get; set; }
    }

    public class DeviceAttributes
    {
        public string DeviceName { get; set; }
    }
}
