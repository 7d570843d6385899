/*
 * Exchanges a scanned QR string for a digital code, stores the code on the loyalty card and shows
 * it. A failed send or an unexpected reply becomes a sorry message rather than an exception. An
 * empty request still throws.
 */
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
	public class GetDigitalCodeForQrCodeTask : Task
	{
		private readonly string _qrString;
		private readonly LoyaltyCard _card;

		public GetDigitalCodeForQrCodeTask(string qrString, LoyaltyCard card) : base("")
		{
			_qrString = qrString;
			_card = card;
		}

		public override void ExecuteTask()
		{
			// The hint flag is cleared before anything else, so it is reset even when the request
			// later fails.
			HintsCenter.IsShowingHintNow = false;
			GetDigitalCodeForQrCodeRequest request = new GetDigitalCodeForQrCodeRequest(_qrString);
			string post = request.GenerateRequestAndCatchExceptions();

			if (string.IsNullOrWhiteSpace(post))
			{
				throw new LpEmptyRequestException();
			}

			Response response = null;
			try
			{
				response = ServerRequester.SendPostRequest(post, "get-digital-code-for-qrcode", ToString()).Result;
			}
			catch{}

			// A null response, a send that threw, or a reply of another type all end up here. The
			// loading indicator is hidden on both the failure path and the success path.
			if (!(response is GetDigitalCodeForQrCodeResponse))
			{
				LpBackend.Instance.Frontend.HideLoadingIndicator();
				ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
				return;
			}

			LpBackend.Instance.Frontend.HideLoadingIndicator();

			_card.DigitalCodeForCurrentQrCode = (response as GetDigitalCodeForQrCodeResponse).Code;
			LpBackend.Instance.Frontend.ShowDigitalLoyaltyCardCode((response as GetDigitalCodeForQrCodeResponse).Code);
		}
	}
}
