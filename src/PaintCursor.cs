using UnityEngine;
using Assets.Scripts.Painting;

/// <summary>
/// Aims from the main camera: a painting looked at becomes the one drawn on, and on that painting
/// brushes in the chosen colour are handed to the TexturePainter at the aimed UV.
/// </summary>
public class PaintCursor : MonoBehaviour {
    public GameObject brushPrefab;
    public Material[] brushMaterials;
    Color brushColor;
    TexturePainter painter;

    void Start () {
        painter = FindObjectOfType<TexturePainter>();
    }

    public void SetBrushColor(Color color){
        brushColor = color;
    }

    /// <summary>
    /// True only when a brush was drawn.
    /// </summary>
    public bool AttemptDraw(){
        Transform cam = Camera.main.transform;
        RaycastHit hit;
        if(!Physics.Raycast(new Ray(cam.position, cam.forward), out hit)){
            return false;
        }
        PaintObject paintObj = hit.collider.GetComponent<PaintObject>();
        if(paintObj == null){
            return false;
        }
        if(paintObj != painter.objBeingDrawnOn){
            // Only while ready, or the old painting would be baked twice.
            if(painter.readyToDraw){
                painter.SetObjectAsOneBeingDrawnOn(paintObj);
            }
            return false;
        }
        Vector3 uvWorldPos = Vector3.zero;
        if(!painter.readyToDraw || !painter.GetUvPosFromRaycastHit(hit, ref uvWorldPos)){
            return false;
        }
        GameObject brush = Instantiate(brushPrefab, Vector3.zero, Quaternion.identity);
        Material mat = new Material(brushMaterials[Random.Range(0, brushMaterials.Length)]);
        mat.color = brushColor;
        brush.GetComponent<Renderer>().material = mat;
        painter.DrawBrushAt(uvWorldPos, brush);
        return true;
    }
}
