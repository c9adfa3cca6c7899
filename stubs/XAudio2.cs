// Stand-in for SharpDX.XAudio2, the managed wrapper of the Windows XAudio2 audio device, which no
// package registry here serves. It holds only the members SoundManager calls, and it plays no
// sound: the device, its voices and their buffers do nothing.
using System;
using SharpDX.Multimedia;

namespace SharpDX.XAudio2
{
    public class XAudio2 : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class MasteringVoice : IDisposable
    {
        public MasteringVoice(XAudio2 device)
        {
        }

        public void SetVolume(float volume)
        {
        }

        public void Dispose()
        {
        }
    }

    [Flags]
    public enum BufferFlags
    {
        None = 0,
        EndOfStream = 64
    }

    public class AudioBuffer
    {
        public DataStream Stream { get; set; }
        public int AudioBytes { get; set; }
        public BufferFlags Flags { get; set; }
    }

    public class SourceVoice
    {
        public SourceVoice(XAudio2 device, WaveFormat sourceFormat, bool enableCallbackEvents)
        {
        }

        public void SubmitSourceBuffer(AudioBuffer buffer, uint[] decodedXMWAPacketInfo)
        {
        }

        public void Start()
        {
        }
    }
}
