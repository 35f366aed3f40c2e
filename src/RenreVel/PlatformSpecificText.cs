/*
 * Sets the required Text to mobileText on mobile platforms and to pcText elsewhere, once in Awake,
 * so later edits to either field have no effect at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenreVel
{
    [RequireComponent(typeof(Text))]
    public class PlatformSpecificText : MonoBehaviour
    {
        [TextArea]
        public string mobileText;
        [TextArea]
        public string pcText;

        public PlatformSpecificText()
        {
        }

        private void Awake()
        {
            if (Application.isMobilePlatform)
            {
                GetComponent<Text>().text = mobileText;
            }
            else
            {
                GetComponent<Text>().text = pcText;
            }
        }
    }
}
