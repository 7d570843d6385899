/*
 * Empty marker interface with no members.
 */
namespace BackendLibrary.Backend.ExternalIntegration
{
    public interface IExternalRegistrationTask
    {
    }
}
