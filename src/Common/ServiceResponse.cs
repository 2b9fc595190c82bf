/*
 * The base of every response; it holds one ServiceResult.
 */
namespace Dordenor.Common
{
    public class ServiceResponse
    {
        public ServiceResult Result { get; set; }
    }
}
