/*
 * Exposes a read-only name paired with an untyped value.
 */
namespace SelbeVan.Common
{
    public interface INameValuePair
    {
        string Name { get; }
        object Value { get; }
    }
}
