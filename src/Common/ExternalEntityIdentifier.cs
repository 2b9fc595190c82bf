/*
 * Identifies an entity by integer id, codename, and an external id string.
 */
namespace Dordenor.Common
{
    public class ExternalEntityIdentifier
    {
        public int Id { get; set; }

        public string Codename { get; set; }

        public string ExternalId { get; set; }
    }
}
