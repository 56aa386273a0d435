using UnityEngine;
using Assets.Scripts.Painting;

/// <summary>
/// A painting quad that can be sprayed on. Its texture is saved as &lt;id&gt;.png and loaded back on
/// Start; a loaded texture counts as changed.
/// </summary>
[RequireComponent(typeof(MeshCollider))]
public class PaintObject : MonoBehaviour {
    [Tooltip("Where a visitor stands to look at this painting.")]
    public Transform lookAtSpot;

    public bool textureHasChanged {get; private set;}

    void Start () {
        Texture tex = TextureAssigner.LoadTexture(GetUniqueId());
        if(tex != null){
            TexturePainter.SetTextureOf(gameObject, tex);
            MarkTextureAsChanged();
        }
    }

    public void MarkTextureAsChanged(){
        textureHasChanged = true;
    }

    /// <summary>
    /// Made from the painting's place in the scene, in centimetres, so it is the same on every run.
    /// </summary>
    public int GetUniqueId(){
        Vector3 pos = transform.position * 100f;
        return unchecked(Mathf.RoundToInt(pos.x) * 73856093 ^ Mathf.RoundToInt(pos.y) * 19349663 ^ Mathf.RoundToInt(pos.z) * 83492791);
    }
}
