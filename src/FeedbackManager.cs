/*
 * Sends player feedback from a text field to a web form and shows a localized success or failure
 * message. SubmitFeedback rejects empty text at once; otherwise it starts Post, which adds the
 * chosen categories, the text and a block of version, day and system details, then sends the form.
 * Every path ends in AutoText, which shows the message panel and sets its key.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FeedbackManager : MonoBehaviour
{
    [SerializeField] private TMP_InputField _FeedbackUI;
    public Toggle categoryBug;
    public Toggle categoryFeedback;
    public GameObject SendFeedbackUI;
    public LocalizedText SendFeedbackText;
    /// <summary>
    /// Endpoint that receives the POST.
    /// </summary>
    private string formURL = "https://docs.google.com/forms/d/e/FORM_ID_PLACEHOLDER/formResponse";

    /// <summary>
    /// A single cached wait reused by every AutoText step; it counts real time, so it still elapses
    /// while Time.timeScale is 0 in the pause menu.
    /// </summary>
    readonly WaitForSecondsRealtime wait005 = new WaitForSecondsRealtime(0.005f);
    private void OnEnable()
    {
        _FeedbackUI.lineLimit = 2000;
        // Resets the field, both toggles and the message panel each time the form opens.
        _FeedbackUI.text = null;
        categoryBug.isOn = categoryFeedback.isOn = false;
        SendFeedbackUI.SetActive(false);
    }

    public void SubmitFeedback()
    {
        if (string.IsNullOrEmpty(_FeedbackUI.text))
        {
            StartCoroutine(AutoText(false));
            return;
        }

        StartCoroutine(Post(_FeedbackUI.text));
    }

    IEnumerator Post(string content)
    {
        WWWForm form = new WWWForm();
        // When both toggles are on, the same field is added twice, once for each category; when
        // neither is on, no category is sent.
        if (categoryBug.isOn == true)
        {
            form.AddField("entry.763638790", "버그 제보");
        }
        if (categoryFeedback.isOn == true)
        {
            form.AddField("entry.763638790", "건의 사항");
        }
        form.AddField("entry.177374678", content);
        // Reads the day from MainManuManager.Inst, so that instance must exist when feedback is
        // sent.
        form.AddField("entry.883292606", $"v{Application.version}\n" + $"진행 일차: {MainManuManager.Inst.statData._Day}\n" + $"OS 버전: {SystemInfo.operatingSystem}\n" + $"CPU: {SystemInfo.processorType}\n" + $"GPU: {SystemInfo.graphicsDeviceName}\n" + $"RAM: {SystemInfo.systemMemorySize}MB");
        using (UnityWebRequest www = UnityWebRequest.Post(formURL, form))
        {
            yield return www.SendWebRequest();

            if (www.result == UnityWebRequest.Result.Success)
            {
                StartCoroutine(AutoText(true));
                UnityEngine.Debug.Log("[피드백 전송 완료!");
            }
            else
            {
                StartCoroutine(AutoText(false));
                UnityEngine.Debug.LogError("전송 실패: " + www.error);
            }
        }
    }

    IEnumerator AutoText(bool a)
    {
        yield return wait005;
        SendFeedbackUI.SetActive(true);
        yield return wait005;
        if (a)
        {
            SendFeedbackText.key = "SendFeedback";
        }
        else if (!a)
        {
            SendFeedbackText.key = "NoSendFeedback";
        }
        // Setting p back to 0 makes LocalizedText look up the new key on its next Update.
        SendFeedbackText.p = 0;
    }
}
