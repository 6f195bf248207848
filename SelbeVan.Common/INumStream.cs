/*
 * Supplies successive double and int values, some overloads taking bounds.
 */
namespace SelbeVan.Common
{
    public interface INumStream
    {
        double NextDouble();
        double NextDouble(double max);
        int Next(int a, int b);
        int Next(int max);
        int Next();
    }
}
