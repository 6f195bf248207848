/*
 * Maps arbitrary keys to service objects; the first registration for a key wins and later ones are
 * ignored. Resolve returns default(T) for an unknown key, but throws InvalidCastException if the
 * stored object is not a T.
 */
using System.Collections.Generic;

namespace SelbeVan.Common
{
    public class ServiceLocator
    {
        private Dictionary<object, object> m_Services;

        public ServiceLocator()
        {
            m_Services = new Dictionary<object, object>();
        }

        public void Register(object key, object Obj)
        {
            if (!m_Services.ContainsKey(key))
                m_Services.Add(key, Obj);
        }

        public T Resolve<T>(object key)
        {
            if (m_Services.ContainsKey(key))
            {
                return (T)m_Services[key];
            }

            return default(T);
        }
    }
}
