using UnityEngine;

/// <summary>
/// Spawns visitors until maxNpcs are in the gallery; a visitor that leaves makes room for the next.
/// </summary>
public class NpcSpawner : MonoBehaviour {
    public GameObject npcPrefab;
    public int maxNpcs = 4;
    int curNpcCount;

    void Update () {
        if(curNpcCount < maxNpcs){
            Instantiate(npcPrefab, transform.position, Quaternion.identity);
            curNpcCount++;
        }
    }

    public void SubtractOneFromCurNpcCount(){
        curNpcCount--;
    }
}
