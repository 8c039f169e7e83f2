using UnityEngine;

public class Enemy_Spawner : MonoBehaviour
{
    public bool night;
    public GameObject enemyPrefab;
    public Transform[] spawnPoints;

    void Update()
    {
        // Time_Controller sets night once a night, so each night brings one wave.
        if (night)
        {
            foreach (Transform spawnPoint in spawnPoints)
            {
                Instantiate(enemyPrefab, spawnPoint.position, spawnPoint.rotation);
            }
            night = false;
        }
    }
}
