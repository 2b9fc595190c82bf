/*
 * Identifies an entity by an integer id and a codename string.
 */
namespace Dordenor.Common
{
    public class EntityIdentifier
    {
        public int Id { get; set; }

        public string Codename { get; set; }
    }
}
