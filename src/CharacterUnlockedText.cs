/*
 * Shows a message briefly on a UI text. It idles empty; DisplayMessage, accepted only while idle,
 * resets the position, sets the text and enters a displaying state that fades the text in while
 * drifting it 40 units up, blinks it in the last second, then clears it after three seconds and
 * returns to idle.
 */
using RenreVel;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CharacterUnlockedText : FSM {
  const float MESSAGE_DISPLAY_TIME = 3;
  Text text;
  RectTransform rTransform;
  Vector2 startPos;

  protected override IEnumerator InitStart() {
    rTransform = GetComponent<RectTransform>();
    text = GetComponent<Text>();
    text.text = string.Empty;
    startPos = rTransform.anchoredPosition;
    Go(OffStart, OffUpdate);
    yield return 0;
  }
  protected override void InitUpdate() {
  }

  IEnumerator OffStart() {
    yield return 0;
  }
  void OffUpdate() {
  }
  public void DisplayMessage(string message) {
    // Calls made while a message is showing are dropped, not queued.
    if (GetStateStart() == OffStart) {
      rTransform.anchoredPosition = startPos;
      text.text = message;
      Go(DisplayingStart, DisplayingUpdate);
    }
  }

  IEnumerator DisplayingStart() {
    text.color = new Color(1, 1, 1, 0);
    yield return new WaitForSeconds(MESSAGE_DISPLAY_TIME);
    text.text = string.Empty;
    Go(OffStart, OffUpdate);
  }
  void DisplayingUpdate() {
    rTransform.anchoredPosition = Vector2.Lerp(rTransform.anchoredPosition, startPos + new Vector2(0, 40), 3 * Time.deltaTime);
    if (timeInState > MESSAGE_DISPLAY_TIME - 1) {
      // Blinks on a 0.3 second cycle, hidden for its first half; at 2.1 seconds in state the phase
      // is 0.1, so the text is hidden.
      if ((timeInState - (MESSAGE_DISPLAY_TIME - 1)) % 0.3f < 0.15f) {
        text.color = new Color(1, 1, 1, 0);
      } else {
        text.color = Color.white;
      }
    } else {
      text.color = Color.Lerp(text.color, Color.white, Time.deltaTime * 10);
    }
  }
}
