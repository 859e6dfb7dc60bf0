/*
 * Lists three waveform shapes with fixed values from zero to two.
 */
namespace Spaghetti.Dmx
{
    public enum WaveType
    {
        Sine = 0,
        Square = 1,
        Sawtooth = 2,
    }
}
