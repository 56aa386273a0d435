/*
 * Decorates the main menu by spawning brush objects from the PaintCursor's prefab and materials at
 * random positions, sizes and colours after random delays. Update starts one delayed spawn at a
 * time, guarded by waiting. Once maxBrushes have been spawned, it resets the count and removes all
 * spawned children.
 */
using System.Collections;
using UnityEngine;

public class MainMenuBrushSpawner : MonoBehaviour {
    public float xSpawnMaxDist = 0.5f;
    public float ySpawnMaxDist = 0.5f;
    public float minSpawnTime = 0.2f;
    public float maxSpawnTime = 2.0f;
    public float minSize = 0.025f;
    public float maxSize = 0.3f;
    public int maxBrushes = 1024;
    int curBrushes = 0;
    PaintCursor paintCursor;
    public Color[] possibleColors;


    /// <summary>
    /// Set at the start of SpawnBrushIn, before its first yield, so Update never has two spawns
    /// pending.
    /// </summary>
    bool waiting;
    void Start () {
       paintCursor = FindObjectOfType<PaintCursor>();
    }

    Vector3 GetRandomPos(){
        float x = Random.Range(-xSpawnMaxDist, xSpawnMaxDist);
        float y = Random.Range(-ySpawnMaxDist, ySpawnMaxDist);
        // Each brush sits 0.01 further along z than the previous one, e.g. the 50th at +0.5, so
        // brushes do not share a depth.
        float z = curBrushes / 100.0f;
        return transform.position + new Vector3(x, y, z);
    }
    
    
    IEnumerator SpawnBrushIn(float secs){
        waiting = true;
        yield return new WaitForSeconds(secs);
        //spawn brush
        int indexOfBrush = Random.Range(0, paintCursor.brushMaterials.Length);
        GameObject brush = GameObject.Instantiate(paintCursor.brushPrefab, GetRandomPos(), Quaternion.identity, transform);
        float size = Random.Range(minSize, maxSize);
        brush.transform.localScale = new Vector3(size, size, size);
        // A copy of the chosen brush material, so its colour change reaches this brush alone.
        Material mat = new Material(paintCursor.brushMaterials[indexOfBrush]);

        int indexOfColor = Random.Range(0, possibleColors.Length);
        mat.color = possibleColors[indexOfColor];
        brush.GetComponent<Renderer>().material = mat;
        curBrushes ++;
        waiting = false;
    }
     void Update () {
        if(!waiting){
            float secsToWait = Random.Range(minSpawnTime, maxSpawnTime);
            StartCoroutine(SpawnBrushIn(secsToWait));
        }
        // The counter resets together with the children, so z offsets start again from zero.
        if(curBrushes >= maxBrushes){
            curBrushes = 0;
            Utils.DestroyAllChildren(this.gameObject, false);
        }
    }
}
