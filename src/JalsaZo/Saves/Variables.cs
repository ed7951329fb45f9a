using UnityEngine;


namespace JalsaZo.Saves.Variables
{
    /// <summary>
    /// An int saved in PlayerPrefs under its key. Reads give Default until a value is set.
    /// </summary>
    public class sint
    {
        private string myKey;
        private int myDefault;

        public sint(string Key, int Default)
        {
            myKey = Key;
            myDefault = Default;
        }

        public int Value
        {
            get { return PlayerPrefs.GetInt(myKey, myDefault); }
            set { PlayerPrefs.SetInt(myKey, value); }
        }
    }

    /// <summary>
    /// A long saved in PlayerPrefs under its key. PlayerPrefs has no long, so it is kept as text.
    /// </summary>
    public class slong
    {
        private string myKey;
        private long myDefault;

        public slong(string Key, long Default)
        {
            myKey = Key;
            myDefault = Default;
        }

        public long Value
        {
            get { return long.Parse(PlayerPrefs.GetString(myKey, myDefault.ToString())); }
            set { PlayerPrefs.SetString(myKey, value.ToString()); }
        }
    }

    /// <summary>
    /// A bool saved in PlayerPrefs under its key, as 0 or 1.
    /// </summary>
    public class sbool
    {
        private string myKey;
        private bool myDefault;

        public sbool(string Key, bool Default)
        {
            myKey = Key;
            myDefault = Default;
        }

        public bool Value
        {
            get { return PlayerPrefs.GetInt(myKey, myDefault ? 1 : 0) == 1; }
            set { PlayerPrefs.SetInt(myKey, value ? 1 : 0); }
        }
    }
}
