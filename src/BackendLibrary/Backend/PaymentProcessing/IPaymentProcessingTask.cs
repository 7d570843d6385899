namespace BackendLibrary.Backend.PaymentProcessing
{
    /// <summary>
    /// Marks the payment tasks, which hide the loading indicator themselves.
    /// </summary>
    public interface IPaymentProcessingTask
    {
    }
}
