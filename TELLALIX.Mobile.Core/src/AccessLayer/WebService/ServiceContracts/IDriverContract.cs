/*
 * Lists the driver web service calls for logs, log headers, PDFs, signatures, vehicle inspections,
 * check-ins and device tokens; most take a request view model and return a response type or a
 * bool.
 */
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using DL = TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests.DriverLog;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface IDriverContract
    {
        /// <summary>
        /// DL is the request DriverLog; the return type names the response DriverLog in full
        /// because both types share the name.
        /// </summary>
        IEnumerable<DataContracts.Responses.DriverLog> GetDriverLogs(DL viewModel);

        bool AddOrEditLogHeader(DriverLogHeader viewModel);

        DriverLogHeader GetLogHeaderByDate(DriverLogHeader viewModel);

        byte[] GetPdf(DL viewModel);

        byte[] GetSignature(UserIdentityAndTimeZone viewModel);

        bool SendSignature(int userId, string token, byte[] signature, string path);

        VehicleInspection GetDvir(VehicleInspection viewModel);

        bool AddDvir(VehicleInspection viewModel);

        bool SignHeader(DriverSignHeader viewModel);

        DataContracts.Responses.DriverSignature IsSignatureExist(DriverLogHeader viewModel);

        bool Checkin(CheckIn viewModel);

        bool SetDeviceToken(UserDeviceToken viewModel);
    }
}
