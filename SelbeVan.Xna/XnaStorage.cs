/*
 * Provides file access on a storage device chosen through the Guide's device selector.
 * InitializeStorage opens the selector asynchronously. StorageCallback stores the chosen device,
 * and GetStorageFileStream then opens a container on it and returns files inside that container.
 * If the device is missing or disconnected when DeviceChanged fires, the selector opens again.
 * Exceptions are swallowed and reported as false or null.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    public class XnaStorage : IStorage
    {
        private StorageContainer m_Container = null;
        private StorageDevice m_StorageDevice = null;
        private IAsyncResult m_Result = null;

        #region IStorage Members

        public bool InitializeStorage()
        {
            try
            {
                // When the Guide is already showing, nothing is requested but true is still
                // returned. False only comes from an exception.
                if (!Guide.IsVisible)
                {
                    m_Result = Guide.BeginShowStorageDeviceSelector(new AsyncCallback(this.StorageCallback), null);
                    StorageDevice.DeviceChanged += new EventHandler<EventArgs>(this.OnStorageDeviceChanged);
                }

                return true;
            }
            catch (Exception) { }

            return false;
        }

        private void OnStorageDeviceChanged(object sender, EventArgs e)
        {
            try
            {
                // Prompts again only when no device has been chosen or the chosen one is no longer
                // connected.
                if (m_StorageDevice == null ||
                    !m_StorageDevice.IsConnected)
                {
                    // Begin async storage request
                    m_Result = Guide.BeginShowStorageDeviceSelector(new AsyncCallback(this.StorageCallback), null);
                }
            }
            catch (Exception) { }
        }

        public System.IO.FileStream GetStorageFileStream(string fileName, System.IO.FileMode mode, System.IO.FileAccess access)
        {
            try
            {
                if (m_StorageDevice != null)
                {
                    // The container is opened once and reused until StorageCallback disposes of
                    // it.
                    if (m_Container == null)
                    {
                        m_Container = m_StorageDevice.OpenContainer("Pelrabex");
                    }

                    string filePath = Path.Combine(m_Container.Path, fileName);

                    return File.Open(filePath, mode, access);
                }
            }
            catch (Exception) { }

            // Returns null when no device has been chosen yet, or when opening throws for any
            // reason, such as a missing file with FileMode.Open.
            return null;
        }

        private void StorageCallback(IAsyncResult result)
        {
            try
            {
                if (m_Result != null)
                {
                    // Get result
                    m_StorageDevice = Guide.EndShowStorageDeviceSelector(m_Result);

                    // The container of the device used before is committed and left.
                    if (m_Container != null)
                    {
                        m_Container.Dispose();
                        m_Container = null;
                    }
                }
            }
            catch (Exception) { }
        }

        public bool IsStorageReady
        {
            get
            {
                // Same as IsStorageDeviceConnected: true only once a device has been chosen and is
                // still connected.
                return IsStorageDeviceConnected;
            }
        }

        public bool IsStorageDeviceConnected
        {
            get
            {
                if (m_StorageDevice != null && m_StorageDevice.IsConnected)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion
    }
}
