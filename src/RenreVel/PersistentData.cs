/*
 * Holds values for the whole run in static fields. Only charactersUnlocked is saved and loaded,
 * under the key "charactersUnlocked".
 */
using UnityEngine;

namespace RenreVel
{

    public class PersistentData : MonoBehaviour
    {
        public static int charactersUnlocked;
        public static int score;

        private void Awake()
        {
            // Load runs after Reset, so a saved count replaces the default of 1, while score
            // always restarts at 0.
            Reset();
            Load();
        }

        public static void Reset()
        {
            score = 0;
            charactersUnlocked = 1;
            Debug.Log("Reset persistent data");
        }

        public static void Save()
        {
            ES2.Save(charactersUnlocked, "charactersUnlocked");
        }

        public static void Load()
        {
            if (ES2.Exists("charactersUnlocked"))
            {
                charactersUnlocked = ES2.Load<int>("charactersUnlocked");
            }
        }
    }
}
