using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class EnergyManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
