/*
 * Has empty Start and Update callbacks, so attaching it changes no behaviour.
 */
using UnityEngine;

public class CodeReader : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
