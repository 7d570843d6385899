/*
 * Sends one HTTP request to an external server through RestSharp and returns the response in a
 * form that depends on the method and on encryption. POST bodies are either encrypted with Crypto
 * or sent as XML text. Responses are gunzipped when compressed and decrypted when the request was
 * encrypted. Callers get back an untyped object and must test its type: a status code, decrypted
 * data, text, raw bytes or null.
 */
using System;
using System.Threading.Tasks;
using RestSharp;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.EngineFolder.Network;

namespace BackendLibrary.Backend.EngineFolder
{
	public abstract class AbstractSimpleServerRequester
	{
		public static async Task<Object> DoRequestAndGetResponce(string uri, 
					Method httpMethod, 
					string request, 
					int timeoutMs, 
					string serverName,
					bool needToEncryptRequest = true)
		{
			try 
			{
				RestClient client = new RestClient();
				client.BaseUrl = new System.Uri(uri);
				client.Timeout = timeoutMs;
					
				// Clearing the registered content handlers keeps RestSharp from deserializing the
				// body; the raw bytes are handled below.
				client.ClearHandlers();
				
				client.FollowRedirects = true;
				
				var restRequest = new RestRequest();
				restRequest.Method = httpMethod;
					
				// Резултат сжат GZIP'ом
				restRequest.AddHeader("Accept-Encoding", "gzip");
				restRequest.Timeout = timeoutMs;
					
					// Если post запрос
					if( httpMethod == Method.POST ) {
						if(needToEncryptRequest)
						{
							var encodedBase64Request = Crypto.Encrypt(request);
						   	restRequest.AddParameter("application/octet-stream", encodedBase64Request, ParameterType.RequestBody);
							restRequest.AddHeader("Content-Type", "gzip");
						}
						else {
							restRequest.AddParameter("application/xml", request, ParameterType.RequestBody);
							restRequest.AddHeader("Content-Type", "application/xml");

						}
					}

				try
				{
					// Отправка запроса
					IRestResponse response = await ServerRequester.LpExecuteTaskAsyncMethod (client, restRequest);
				
					// Проверка результата
					if(response.StatusCode != System.Net.HttpStatusCode.OK )
					{
						LpLogger.LOG_W("Error status code from external server: " + serverName + " " + response.StatusCode);
						// Any status other than 200 is returned as the HttpStatusCode value itself
						// rather than thrown, so callers must check for it before casting.
						return response.StatusCode;
					}
					
					// Ответ
                    byte[] rawResponse = response.RawBytes;


                    // Decompression runs only when the bytes look gzipped, so uncompressed
                    // responses pass through unchanged.
                    if(Gzip.IsGzipped(rawResponse))
                        rawResponse = Gzip.Decompress(rawResponse);

					if( httpMethod == Method.POST && needToEncryptRequest )
					{
						return Crypto.Decrypt(rawResponse);
					}
					
					if( httpMethod == Method.POST ) {
						// An unencrypted POST returns RestSharp's Content string rather than the
						// decompressed bytes.
						return response.Content;
					}
					
					return rawResponse;
				}
				catch(AggregateException aggregateException)
				{
					// Rethrowing the inner exception lets the outer catch log the underlying
					// network error instead of the wrapper.
					throw aggregateException.InnerException;
				}
			}

			catch(Exception ex)
			{
				LpLogger.LOG_E("Unknown network error from external server: " + serverName, ex);
				// Every failure ends here as null, including an invalid uri or an exception from
				// decryption, so the log is the only way to tell these errors apart.
				return null;
			}
		}

	}
}
