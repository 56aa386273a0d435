using UnityEngine;
using Assets.Scripts.Painting;

/// <summary>
/// The rooms of paintings that visitors walk between, and the prints that they buy.
/// </summary>
public class GalleryScript : MonoBehaviour {
    [System.Serializable]
    public class Room {
        public PaintObject[] paintings;
    }

    public Transform centerPoint;
    public Room[] rooms;
    public GameObject printPrefab;

    public Room GetRandomRoom(){
        return rooms[Random.Range(0, rooms.Length)];
    }

    public PaintObject GetRandomPaintingInRoom(Room room){
        return room.paintings[Random.Range(0, room.paintings.Length)];
    }

    /// <summary>
    /// A point on the level of the centre, dist away from it in a random direction.
    /// </summary>
    public Vector3 GetRandomPosXDistFromCenter(float dist){
        Vector2 dir = Utils.GetRandomPointOnCircle();
        return centerPoint.position + new Vector3(dir.x, 0f, dir.y) * dist;
    }

    /// <summary>
    /// A new print object showing the painting's texture.
    /// </summary>
    public GameObject GetPrintOf(PaintObject painting){
        GameObject print = Instantiate(printPrefab, painting.transform.position, Quaternion.identity);
        TexturePainter.SetTextureOf(print, painting.GetComponent<Renderer>().material.mainTexture);
        return print;
    }
}
