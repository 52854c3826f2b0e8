/*
 * On start, parses a fixed JSON sample into N_BattleStages and calls its print method. Update does
 * nothing.
 */
using UnityEngine;

public class TestDeltaTime : MonoBehaviour
{
    private void Start()
    {
        N_BattleStages stages = new N_BattleStages();
        stages = JsonUtility.FromJson<N_BattleStages>(
            "{\"c\":[{\"ia\":1,\"dd\":881,\"hp\":0,\"it\":0,\"iaa\":true,\"iat\":true,\"cp\":48},{\"ia\":1,\"dd\":928,\"hp\":0,\"it\":-1,\"iaa\":true,\"iat\":true,\"cp\":48}]}");
        stages.print();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
