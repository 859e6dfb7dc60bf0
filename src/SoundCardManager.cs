/*
 * Finds DirectSound devices that report a speaker setup of at least 5.1 and exposes them as a
 * single universe backed by SoundCardOutput. Open fills the list of qualifying device names and
 * marks the driver connected when the list is not empty. Acquire creates or reuses a
 * reference-counted output for id 1. Release closes the output and, once no outputs are left, the
 * driver too.
 */
using System;
using System.Collections.Generic;
using SharpDX.DirectSound;

class SoundCardManager : DeviceDriver
{
    protected override void Open()
    {
        if (IsConnected)
        {
            return;
        }

        universeCount = 0;
        SpeakerConfiguration speakers;
        SpeakerGeometry geometry;
        List<string> names = new List<string>();
        List<DeviceInformation> devices = DirectSound.GetDevices();
        foreach (DeviceInformation device in devices)
        {
            // Entries with an empty driver GUID are skipped, and any device that fails to open or
            // to report its speakers is silently left out.
            if (device.DriverGuid != Guid.Empty)
            {
                try
                {
                    using (DirectSound soundCard = new DirectSound(device.DriverGuid))
                    {
                        soundCard.GetSpeakerConfiguration(out speakers, out geometry);
                        // This test relies on the enum's numeric order, which places stereo and
                        // quad setups below 5.1.
                        if (speakers >= SpeakerConfiguration.FivePointOne)
                        {
                            names.Add(device.Description);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        deviceNames = names.ToArray();
        // However many cards qualify, only one universe is reported, so only id 1 can be acquired.
        // The output picks its card by the configured name, not by id.
        if (deviceNames.Length > 0)
        {
            universeCount = 1;
            SetConnected(true);
        }
    }

    /// <summary>
    /// Returns the names gathered by the most recent Open; the array is empty before any Open has
    /// run.
    /// </summary>
    public string[] GetDeviceNames()
    {
        GetUniverseCount();
        return deviceNames;
    }

    /// <summary>
    /// Closes every open output and removes its map entry.
    /// </summary>
    public override void Close()
    {
        if (!IsConnected)
        {
            return;
        }

        universeCount = 0;
        foreach (SoundCardOutput output in outputs.Values)
        {
            output.Close();
        }
        outputs.Clear();
        SetConnected(false);
    }

    public override DeviceHandle Acquire(int id)
    {
        this.Open();
        if (!IsConnected)
        {
            return null;
        }

        if (id < 1 || id > universeCount)
        {
            return null;
        }

        DeviceHandle output;
        if (!outputs.TryGetValue(id, out output))
        {
            try
            {
                // If the SoundCardOutput constructor fails, for example because the card is
                // missing, the caller gets null and no map entry is left behind.
                output = new SoundCardOutput(id);
                outputs.Add(id, output);
            }
            catch (Exception)
            {
                return null;
            }
        }

        output.RefCount = output.RefCount + 1;
        return output;
    }

    public override void Release(DeviceHandle output)
    {
        output.RefCount = output.RefCount - 1;
        DeviceHandle current;
        // The identity check keeps a stale handle, one left over after Close cleared the map, from
        // closing and removing a newer output stored under the same id.
        if (output.RefCount == 0 && outputs.TryGetValue(output.Id, out current) && object.ReferenceEquals(current, output))
        {
            output.Close();
            outputs.Remove(output.Id);
            if (outputs.Count == 0)
            {
                Close();
            }
        }
    }

    private Dictionary<int, DeviceHandle> outputs = new Dictionary<int, DeviceHandle>();
    private string[] deviceNames = new string[0];
}
