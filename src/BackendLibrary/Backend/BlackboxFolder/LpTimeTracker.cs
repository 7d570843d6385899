/*
 * Holds one shared LpTracker per timed operation as static fields. Each is built once with a
 * Russian description of what it measures, such as app load on first or normal launch, sync
 * requests, model save and load, promo code checks and QR screen opening. Any code naming a field
 * works with the same instance.
 */
namespace BackendLibrary.Backend.BlackboxFolder
{
	public static class LpTimeTracker
	{
		/// <summary>
		/// The fields are not readonly, so assigning one replaces that tracker for all code that
		/// reads it afterwards.
		/// </summary>
		public static LpTracker FirstLaunchTracker = new LpTracker("Время загрузки (первый запуск приложения)");
		public static LpTracker CommonLaunchTracker = new LpTracker("Время загрузки (обычный запуск приложения)");
		public static LpTracker OpenTechsupportTaskTracker = new LpTracker("Время открытия онлайн-формы техподдержки");
		public static LpTracker SyncTaskTracker = new LpTracker("Время выполнения запроса синхронизации");
		public static LpTracker SaveModelTaskTracker = new LpTracker("Время сохранения модели");
		public static LpTracker LoadModelTaskTracker = new LpTracker("Время загрузки модели");
		public static LpTracker CheckPromoCodeTaskTracker = new LpTracker("Время проверки промо-кода");
		public static LpTracker GetPromoCodeTaskTracker = new LpTracker("Время получения промо-кода от сервера");
		public static LpTracker SendDeliveryOrderTaskTracker = new LpTracker("Время отправки формы доставки");
		public static LpTracker GetClientAccountTokenTaskTracker = new LpTracker("Время получения токена для клиента");
		public static LpTracker QrCodeScreenOpenningTracker = new LpTracker("Время открытия экрана QR-кода");
	}
}
