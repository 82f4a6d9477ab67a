/*
 * An asset that holds GameObjects set in the Inspector and exposes them read-only through
 * abnormalData.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Abnormal Data", menuName = "Scriptable Object/Abnormal Data", order = int.MaxValue)]
public class AbnormalData : ScriptableObject
{
    [SerializeField] private GameObject[] abnormals;
    public GameObject[] abnormalData
    {
        get { return abnormals; }
    }
}
