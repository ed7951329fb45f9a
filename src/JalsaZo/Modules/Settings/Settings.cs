/*
 * Persists the sound and vibration toggles in PlayerPrefs under SoundOn and VibroOn, both on by
 * default. Keeps a pair of on/off button objects in sync with each setting. Lauch stores the
 * presets and callback, then draws them. Change flips one setting, notifies the callback, then
 * redraws. Lauch must run before Redraw or Change, since both read the stored presets.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JalsaZo.Modules.Settings
{
    public static class Settings
    {
        public enum SettingsButtonType { Sounds, Vibro }

        [System.Serializable]
        public struct SettingsButtonPreset
        {
            public GameObject ActiveButton;
            public GameObject InactiveButton;
        }

        private static SettingsButtonPreset SoundButtons, VibroButtons;

        public static bool SoundsOn { get { return PlayerPrefs.GetInt("SoundOn", 1) == 1; } set { PlayerPrefs.SetInt("SoundOn", value == true ? 1 : 0); } }
        public static bool VibroOn { get { return PlayerPrefs.GetInt("VibroOn", 1) == 1; } set { PlayerPrefs.SetInt("VibroOn", value == true ? 1 : 0); } }

        public static UnityAction OnSettingsChange;

        public static void Lauch(SettingsButtonPreset SoundButtons, SettingsButtonPreset VibroButtons, UnityAction Callback = null)
        {
            Settings.SoundButtons = SoundButtons;
            Settings.VibroButtons = VibroButtons;
            // Replaces any earlier callback. A null callback leaves Change with nothing to notify.
            Settings.OnSettingsChange = Callback;

            Redraw();
        }

        public static void Redraw()
        {
            SoundButtons.ActiveButton.SetActive(SoundsOn);
            SoundButtons.InactiveButton.SetActive(!SoundsOn);

            VibroButtons.ActiveButton.SetActive(VibroOn);
            VibroButtons.InactiveButton.SetActive(!VibroOn);
        }

        public static void Change(SettingsButtonType Type)
        {
            switch (Type)
            {
                case SettingsButtonType.Sounds: SoundsOn = !SoundsOn; break;
                case SettingsButtonType.Vibro: VibroOn = !VibroOn; break;
            }

            OnSettingsChange?.Invoke();
            Redraw();
        }
    }
}
