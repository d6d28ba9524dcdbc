/*
 * Posts driver requests to the web service for logs, log headers and their signing, inspection
 * reports, check-ins, device tokens, and signature and PDF downloads. Each method takes the token
 * from its model and passes the model to the ServiceBase helper that matches the reply it expects:
 * a typed object, a success flag or raw bytes. Endpoints come from the Urls constants or are built
 * from Settings.Url. SendSignature instead builds a multipart form and posts it through RestApi.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Requests;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.Utility.Configuration;
using TELLALIX.Mobile.Core.Utility.Extensions;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class DriverContract : ServiceBase, IDriverContract
	{
		public DriverContract(IRestApi restApi) : base(restApi){}

		#region IDriverContract implementation

		public IEnumerable<DataContracts.Responses.DriverLog> GetDriverLogs(DataContracts.Requests.DriverLog viewModel)
		{
			var results = Post<IEnumerable<DataContracts.Responses.DriverLog>>(Urls.DriverGetDriverLogs, viewModel.Token, viewModel);
			return results;
		}

		public bool AddOrEditLogHeader(DriverLogHeader viewModel)
		{
			var results = PostReturnIsSuccess(Urls.DriverAddOrEditLogHeader, viewModel.Token, viewModel);
			return results;
		}

		public DriverLogHeader GetLogHeaderByDate(DriverLogHeader viewModel)
		{
			var results = Post<DriverLogHeader>(Urls.DriverGetLogHeaderByDate, viewModel.Token, viewModel);
			return results;
		}

		public VehicleInspection GetDvir(VehicleInspection viewModel)
		{
			var results = Post<VehicleInspection>($"{Settings.Url}/driver/GetDVIR", viewModel.Token, viewModel);
			return results;
		}

		public bool AddDvir(VehicleInspection viewModel)
		{
			var results = PostReturnIsSuccess($"{Settings.Url}/driver/AddDVIR", viewModel.Token, viewModel);
			return results;
		}

		public bool SignHeader(DriverSignHeader viewModel)
		{
			var results = PostReturnIsSuccess(Urls.DriverSignHeader, viewModel.Token, viewModel);
			return results;
		}

		public DataContracts.Responses.DriverSignature IsSignatureExist(DriverLogHeader viewModel)
		{
			var results = Post<DataContracts.Responses.DriverSignature>(Urls.DriverIsSignatureExist, viewModel.Token, viewModel);
			return results;
		}

		public bool Checkin(CheckIn viewModel)
		{
			var results = PostReturnIsSuccess($"{Settings.Url}/driver/checkin", viewModel.Token, viewModel);
			return results;
		}

		public bool SetDeviceToken(UserDeviceToken viewModel)
		{
            // The model is wrapped as the single property viewModel, so the posted JSON nests its
            // fields under a "viewModel" key instead of sending them at the top level.
            var container = new
			{
                viewModel
            };

			var results = PostReturnIsSuccess($"{Settings.Url}/driver/SetDeviceToken", viewModel.Token, container);

			return results;
		}

		public byte[] GetSignature(UserIdentityAndTimeZone viewModel)
		{
			var results = PostBytes(Urls.DriverGetSignature, viewModel.Token, viewModel);
			return results;
		}

		public byte[] GetPdf(DataContracts.Requests.DriverLog viewModel)
		{
			var results = PostBytes(Urls.DriverGetPdf, viewModel.Token, viewModel);
			return results;
		}

		public bool SendSignature(int userId, string token, byte[] signature, string path)
		{
			// With no image there is nothing to upload, and the method reports success without
			// sending a request.
			if (signature == null)
            {
                return true;
            }

			// The form and its parts are disposed when this block ends, which is after the
			// blocking post has returned its result.
			using (var content = new MultipartFormDataContent())
			{
				try
				{
					// The driver id, token and storage path go as text fields named DriverId,
					// Token and Path, and the token is also passed to the post call.
					content.Add(new StringContent(userId.ToString()), "DriverId");
					content.Add(new StringContent(token), "Token");
					content.Add(new StringContent(path), "Path");

					var image = new ByteArrayContent(signature);
					// The image part is labelled with the file name Signature.png and sent as
					// generic binary content.
					image.Headers.ContentDisposition = new ContentDispositionHeaderValue("signature") { FileName = "Signature.png" };
					image.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

					content.Add(image);

					var results = RestApi.PostReturnIsSuccess(Urls.DriverSendSignature, token, content);
					return results;
				}
				catch (Exception ex)
				{
					// Any failure while building or posting the form is logged and reported as
					// false, so it is not thrown.
					ex.Log();
					return false;

				}
			}
		}
		#endregion
	}
}
