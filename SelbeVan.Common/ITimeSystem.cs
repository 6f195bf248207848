/*
 * Supplies the current local and UTC time through an interface.
 */
using System;

namespace SelbeVan.Common
{
    public interface ITimeSystem
    {
        DateTime Now { get; }
        DateTime UtcNow { get; }
    }
}
