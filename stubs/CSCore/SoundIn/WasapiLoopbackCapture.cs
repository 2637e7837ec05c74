// Stand-in for CSCore's WasapiLoopbackCapture (CSCore.SoundIn, CSCore audio library): "captures" the WAV file named by
// StandIn.HostSettings.CaptureWavFile (16-bit PCM, mono or stereo, looped) in step with the frame loop's time; silence without one.
using System;
using System.IO;
using System.Text;
using CSCore.CoreAudioAPI;
using StandIn;
using UnityEngine;

namespace CSCore.SoundIn
{
    public class WasapiLoopbackCapture : IDisposable
    {
        private const int SilenceSampleRate = 48000;
        private const int SilenceChannels = 2;

        private float[] samples;
        private bool initialized;
        private bool recording;
        private float startTime;
        private long deliveredFrames;

        public WaveFormat WaveFormat { get; private set; }

        public MMDevice Device { get; private set; }

        public void Initialize()
        {
            string file = HostSettings.CaptureWavFile;
            if (string.IsNullOrEmpty(file))
            {
                samples = null;
                // Without a file the format is fixed at 48 kHz stereo and every sample read is 0,
                // whereas the real capture reports the mix format of the endpoint it records.
                WaveFormat = new WaveFormat(SilenceSampleRate, SilenceChannels);
                // The device here is a made-up endpoint named after the source; the real class
                // gives the default render endpoint whose output it loops back.
                Device = new MMDevice("Silence");
            }
            else
            {
                int sampleRate;
                int channels;
                samples = ReadWav(file, out sampleRate, out channels);
                WaveFormat = new WaveFormat(sampleRate, channels);
                Device = new MMDevice("WAV file " + Path.GetFileName(file));
            }
            initialized = true;
        }

        public void Start()
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Initialize the capture before starting it.");
            }
            recording = true;
            startTime = Time.time;
            deliveredFrames = 0;
        }

        public void Stop()
        {
            recording = false;
        }

        public void Dispose()
        {
            Stop();
            samples = null;
        }

        /// <summary>
        /// Hands out the samples due by now (the time since Start times the sample rate), whole
        /// frames only. A backlog longer than one second is dropped, as a real-time device would.
        /// </summary>
        internal int ReadCaptured(float[] buffer, int offset, int count)
        {
            if (!recording)
            {
                return 0;
            }
            // Samples are pulled here by SoundInSource and paced by Time.time, whereas the real
            // capture records on its own thread and pushes buffers out through its DataAvailable
            // event.
            int channels = WaveFormat.Channels;
            float elapsed = Time.time - startTime;
            if (elapsed < 0f)
            {
                startTime = Time.time;
                deliveredFrames = 0;
                elapsed = 0f;
            }
            long due = (long)(elapsed * WaveFormat.SampleRate);
            if (due - deliveredFrames > WaveFormat.SampleRate)
            {
                deliveredFrames = due - WaveFormat.SampleRate;
            }
            int frames = (int)Math.Min(due - deliveredFrames, count / channels);
            long totalFrames = samples == null ? 0 : samples.Length / channels;
            for (int i = 0; i < frames; i++)
            {
                for (int c = 0; c < channels; c++)
                {
                    buffer[offset + i * channels + c] = totalFrames == 0
                        ? 0f
                        : samples[(deliveredFrames + i) % totalFrames * channels + c];
                }
            }
            deliveredFrames += frames;
            return frames * channels;
        }

        private static float[] ReadWav(string file, out int sampleRate, out int channels)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                {
                    throw new InvalidDataException(file + " is not a RIFF file.");
                }
                reader.ReadInt32();
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
                {
                    throw new InvalidDataException(file + " is not a WAVE file.");
                }

                int format = 0;
                int bits = 0;
                sampleRate = 0;
                channels = 0;
                Stream stream = reader.BaseStream;
                while (stream.Position + 8 <= stream.Length)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    long size = reader.ReadUInt32();
                    long next = stream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        format = reader.ReadInt16();
                        channels = reader.ReadInt16();
                        sampleRate = reader.ReadInt32();
                        reader.ReadInt32();
                        reader.ReadInt16();
                        bits = reader.ReadInt16();
                    }
                    else if (id == "data")
                    {
                        if (format != 1 || bits != 16 || channels < 1 || channels > 2 || sampleRate <= 0)
                        {
                            throw new InvalidDataException(file + " must be 16-bit PCM, mono or stereo.");
                        }
                        int count = (int)(Math.Min(size, stream.Length - stream.Position) / 2);
                        count -= count % channels;
                        float[] result = new float[count];
                        for (int i = 0; i < count; i++)
                        {
                            result[i] = reader.ReadInt16() / 32768f;
                        }
                        return result;
                    }
                    stream.Position = next;
                }
                throw new InvalidDataException(file + " has no audio data.");
            }
        }
    }
}
