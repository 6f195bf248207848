namespace SelbeVan.Xna
{
}
