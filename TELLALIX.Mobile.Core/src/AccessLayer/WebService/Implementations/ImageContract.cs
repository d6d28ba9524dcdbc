/*
 * Web service client for images on EntityServiceBase: besides the usual unwrap and wrap hooks it
 * uploads a picture as a multipart form and asks for an image's public URL by id.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using TELLALIX.Mobile.Core.AccessLayer.WebService.DataContracts.Responses;
using TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts;
using TELLALIX.Mobile.Core.BusinessLayer;
using TELLALIX.Mobile.Core.Entities.DTO;
using Newtonsoft.Json;
using static TELLALIX.Mobile.Core.Utility.Configuration.Urls;

namespace TELLALIX.Mobile.Core.AccessLayer.WebService.Implementations
{
	public class ImageContract : EntityServiceBase<Image, ImageIndexResponse, ImageResponse>, IImageContract
	{
		public ImageContract(IRestApi restApi, ILoggedUser loggedUser) : base(restApi, loggedUser) {}

		protected override EntityTypes EntityType => EntityTypes.Images;

		protected override IList<Image> GetList(ImageIndexResponse indexResponse)
		{
			return indexResponse.Images;
		}

		protected override Image GetItem(ImageResponse response)
		{
			return response.Image;
		}

		protected override ImageResponse WrapObject(Image item)
		{
			return new ImageResponse { Image = item };
		}

		/// <summary>
		/// Sends the image record together with the picture file at its local path; the server answers with the stored image.
		/// </summary>
		public Image UploadImage(Image image)
		{
			// Disposing the multipart content also disposes the string and byte parts added to it.
			using (var content = new MultipartFormDataContent())
			{
				// The image record goes as a JSON part named image, wrapped by WrapObject just
				// like any other send.
				content.Add(new StringContent(JsonConvert.SerializeObject(WrapObject(image))), "image");
				// The whole file is read into memory; a missing file at LocalPath throws here,
				// before any request is made.
				content.Add(new ByteArrayContent(File.ReadAllBytes(image.LocalPath)), "file", Path.GetFileName(image.LocalPath));
				var response = RestApi.PostContent<ImageResponse>(BuildActionForEntity(EntityType, Actions.Upload, null), LoggedUser.User.Token, content);
				// Without a response the method returns default(Image) instead of unwrapping.
				return response != null ? GetItem(response) : default(Image);
			}
		}

		public ImageUrlResponse GetPublicUrl(int id)
		{
			// The image id is passed to Get so it becomes part of the request for that one image.
			return Get<ImageUrlResponse>(EntityType, Actions.GetPublicUrl, LoggedUser.User.Token, null, id);
		}
	}
}
