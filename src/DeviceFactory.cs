/*
 * Maps a hardware type name to a cached DeviceDriver and hands out per-id DeviceHandle objects
 * through it. Create builds the driver on first use, stores it under the name, and asks it to
 * Acquire the id. Release finds the driver again through the handle's Description and passes the
 * handle back to it. CloseAll closes every cached driver. The static unlockKey must be set before
 * any Create call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using HI.Common.Configuration;

internal class DeviceFactory
{
    public static DeviceHandle Create(string typeName, int deviceId)
    {
        // The field starts at -1, so every call throws a bare Exception until a caller assigns the
        // value compared here.
        if (unlockKey != 78628923)
        {
            throw new Exception();
        }
        DeviceDriver model = null;
        // A cached driver is reused, so each type name yields one driver instance for the life of
        // the process. RIYA and RIYAEthernet share a class but get separate instances under
        // separate keys.
        if (!models.TryGetValue(typeName, out model))
        {
            if (typeName == DeviceHardware.Moncha.ToString())
            {
                model = new ProxyChannel();
            }
            else if (typeName == DeviceHardware.EasyLase.ToString())
            {
                model = new EasyLaseManager();
            }
            else if (typeName == DeviceHardware.RIYA.ToString() || typeName == DeviceHardware.RIYAEthernet.ToString())
            {
                model = new RiyaServerDevice();
            }
            else if (typeName == DeviceHardware.Lumax.ToString())
            {
                model = new LumaxDeviceManager();
            }
            else if (typeName == DeviceHardware.SoundCard.ToString())
            {
                model = new SoundCardManager();
            }
            else if (typeName == DeviceHardware.DmxUsbPro.ToString())
            {
                model = new FtdiDriver();
            }
            else if (typeName == DeviceHardware.OpenDmx.ToString())
            {
                model = new DriverHost();
            }
            else if (typeName == DeviceHardware.USBMicro.ToString())
            {
                model = new DevicePool();
            }
            else if (typeName == DeviceHardware.iShow.ToString())
            {
                model = new IShowHost();
            }
            else if (typeName == DeviceHardware.FSX2.ToString())
            {
                model = new Fsx2Host();
            }
            else if (typeName == DeviceHardware.FSX1.ToString())
            {
                model = new Fsx1Host();
            }
            else
            {
                // Any other name is looked up among the DLLs in the drivers folder under the
                // startup path, matched on the loaded driver's Description. Directory.GetFiles
                // throws if that folder is missing.
                string[] files = Directory.GetFiles(Path.Combine(Application.StartupPath, "drivers"), "*.dll");
                foreach (string str in files)
                {
                    LumaxDriverCache model2 = LumaxDriverCache.GetInstance(str);
                    if (model2.Description == typeName)
                    {
                        model = model2;
                        break;
                    }
                }
            }
            // A name that matched nothing is not cached, so the next Create with it scans the
            // folder again and again returns null.
            if (model != null)
            {
                models.Add(typeName, model);
            }
        }
        if (model != null)
        {
            return model.Acquire(deviceId);
        }
        return null;
    }

    public static void Release(DeviceHandle device)
    {
        // The handle's Description must equal the type name given to Create, or the indexer throws
        // KeyNotFoundException.
        DeviceDriver model = models[device.Description];
        model.Release(device);
    }

    public static void CloseAll()
    {
        // Drivers stay in the cache after being closed.
        foreach (DeviceDriver model in models.Values)
        {
            model.Close();
        }
    }

    private static Dictionary<string, DeviceDriver> models = new Dictionary<string, DeviceDriver>();
    public static int unlockKey = -1;
}
