using System.Xml.Linq;

namespace SelbeVan.Common
{
    /// <summary>
    /// Takes some markup and constructs a component.
    /// 
    /// This plays the adapter role in the GoF Adapter Pattern
    /// </summary>
    /// <param name="node">Xml Node that needs conversion (i.e.: <Vertex3 .../>)</param>
    /// <returns>Converted type (i.e.: ICollisionObject2)</returns>
    public delegate object TypeConverter( XElement node );
}
