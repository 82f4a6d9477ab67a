// Stand-in for the Text Animator asset (Febucci): TextAnimatorPlayer's typewriter over the TMP_Text
// on its GameObject. Nothing is drawn and the text itself is left alone; only the timing is kept.
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI
{
    public class TextAnimatorPlayer : MonoBehaviour
    {
        // Letters shown per second of unscaled time.
        public float charactersPerSecond = 40f;
        public UnityEvent onTextShowed = new UnityEvent();

        TMP_Text tmp;
        string shownText;
        int total;
        float visible;
        bool typing;

        // Letters visible now (tags do not count).
        public int visibleCharacters { get { return typing ? (int)visible : total; } }

        void Update()
        {
            if (Poll() || !typing) return;
            visible += charactersPerSecond * Time.unscaledDeltaTime;
            if (visible >= total) Finish();
        }

        // Shows the whole text at once.
        public void SkipTypewriter()
        {
            Poll();
            if (typing) Finish();
        }

        // A new text restarts the typewriter; true when it just did.
        bool Poll()
        {
            if (tmp == null) tmp = GetComponent<TMP_Text>();
            string text = tmp == null ? "" : tmp.text ?? "";
            if (text == shownText) return false;
            shownText = text;
            total = Regex.Replace(text, "<[^<>]*>", "").Length;
            visible = 0f;
            typing = total > 0;
            return true;
        }

        void Finish()
        {
            typing = false;
            visible = total;
            onTextShowed.Invoke();
        }
    }
}

namespace Febucci.TextAnimatorForUnity
{
    // Placeholder: the scripts import this namespace but use nothing from it.
    public static class TextAnimatorInfo
    {
    }
}
