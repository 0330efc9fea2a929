// Stand-in for CoreAudioApi (Windows Core Audio wrapper): the default audio device and its mute state, which the program
// mutes while a call rings. There is no audio endpoint here: the device's volume is held in memory.

using System;

namespace CoreAudioApi
{
    /// <summary>
    /// Direction of the audio data.
    /// </summary>
    public enum EDataFlow
    {
        eRender,
        eCapture,
        eAll
    }

    /// <summary>
    /// Role of an audio device.
    /// </summary>
    public enum ERole
    {
        eConsole,
        eMultimedia,
        eCommunications
    }

    /// <summary>
    /// Handles a change of an endpoint's volume or mute state.
    /// </summary>
    public delegate void AudioEndpointVolumeNotificationDelegate(AudioVolumeNotificationData pData);

    /// <summary>
    /// Finds audio devices.
    /// </summary>
    public class MMDeviceEnumerator
    {
        private static readonly MMDevice m_DefaultRenderDevice = new MMDevice();

        /// <summary>
        /// The default device for the data flow and role.
        /// </summary>
        public MMDevice GetDefaultAudioEndpoint(EDataFlow pDataFlow, ERole pRole)
        {
            return m_DefaultRenderDevice;
        }
    }

    /// <summary>
    /// An audio device.
    /// </summary>
    public class MMDevice
    {
        internal MMDevice()
        {
            AudioEndpointVolume = new AudioEndpointVolume();
        }

        /// <summary>The device's volume control.</summary>
        public AudioEndpointVolume AudioEndpointVolume { get; private set; }
    }

    /// <summary>
    /// The volume control of an audio device.
    /// </summary>
    public class AudioEndpointVolume
    {
        private bool m_Mute;

        internal AudioEndpointVolume()
        {
        }

        /// <summary>Raised when the mute state changes.</summary>
        public event AudioEndpointVolumeNotificationDelegate OnVolumeNotification;

        /// <summary>Whether the device is muted.</summary>
        public bool Mute
        {
            get { return m_Mute; }
            set
            {
                if (m_Mute == value)
                {
                    return;
                }
                m_Mute = value;
                OnVolumeNotification?.Invoke(new AudioVolumeNotificationData(value));
            }
        }
    }

    /// <summary>
    /// The state of an endpoint after a volume change.
    /// </summary>
    public class AudioVolumeNotificationData
    {
        internal AudioVolumeNotificationData(bool pMuted)
        {
            Muted = pMuted;
        }

        /// <summary>Whether the device is muted.</summary>
        public bool Muted { get; private set; }
    }
}
