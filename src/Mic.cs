using System.Collections;
using UnityEngine;

public class Mic : MonoBehaviour
{
    static public AudioClip record;
    static public AudioSource aud;
    private static string activeMic;

    void Start()
    {
        FindActiveMicrophone();
        aud = this.GetComponent<AudioSource>();
    }

    void FindActiveMicrophone()
    {
        // Probe each device with a 1-second, 44.1 kHz recording. The first device whose position
        // moves past 0 within about 1 s of real time is kept.
        foreach (string device in Microphone.devices)
        {
            // 장치를 잠시 시작하여 활성화 상태 확인
            Microphone.Start(device, false, 1, 44100);
            float startTime = Time.realtimeSinceStartup;
            // Busy-waits on the calling thread, so each silent device can block it for up to about
            // 1 s.
            while (Microphone.GetPosition(device) <= 0)
            {
                if (Time.realtimeSinceStartup - startTime > 1f) // 1초 이상 입력 없으면 타임아웃
                    break;
            }
            if (Microphone.GetPosition(device) > 0)
            {
                activeMic = device;
                Microphone.End(device);
                break;
            }
            Microphone.End(device);
        }
    }
    public static void RecSnd()
    {
        // With no working microphone found, nothing is recorded and aud.clip is left unchanged.
        if (activeMic != null)
        {
            record = Microphone.Start(activeMic, false, 5, 44100); // 활성화된 마이크 사용
            aud.clip = record;
            aud.GetComponent<Mic>().StartCoroutine(Amplify());
        }

        // The clip fills while it records, so the gain waits for the 5 s recording to end.
        IEnumerator Amplify()
        {
            yield return new WaitForSecondsRealtime(record.length);
            float[] samples = new float[record.samples * record.channels];
            record.GetData(samples, 0);

            float gain = 10.0f;   //10은 예시에 불과합니다. 녹음하는 소리의 크기에 따라 수치조절 필요
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] *= gain; //마이크 소리 증폭
                // Clamp keeps samples in the valid -1..1 range after gain. For example, 0.05
                // becomes 0.5, while 0.2 becomes 2 and is cut to 1.
                samples[i] = Mathf.Clamp(samples[i], -1f, 1f); 
            }
            record.SetData(samples, 0);
        }
    }
}
