/*
 * Asks the web service for text to speech output as an untyped object.
 */
namespace TELLALIX.Mobile.Core.AccessLayer.WebService.ServiceContracts
{
    public interface ITtsContract
    {
        object GetTts(string text);
    }
}
