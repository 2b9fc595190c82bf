/*
 * Response message type with no properties of its own.
 */
namespace Dordenor.Go.Contracts.Messages
{
    public class RegisterResponse
    {
    }
}
